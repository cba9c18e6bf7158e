using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torletra.Models;
namespace Torletra
{
    /// <summary>
    /// Attaches extra state to live COM objects. Marshal.SetComObjectData stores a Guid on the
    /// object's runtime wrapper, and a static dictionary maps that Guid to its ComObjectState.
    /// </summary>
    public static class ComObjectStates
    {
        /// <summary>
        /// Associates new state information with a COM Object, assigns a unique GUID to this association
        /// and returns the automatically provided ComObjectState.  The state is now available for the life of the
        /// COM Object.
        /// </summary>
        /// <param name="comObject">The COM Object that will now track additional state.</param>
        /// <param name="createIfNotExist">If the COM Object does not have associate state and createifnotexist is false then return null.</param>
        /// <returns>The ComObjectState of the COM Object, may return null of stateNotFound and createIfNotExist is false.</returns>
        public static ComObjectState GetData(object comObject, bool createIfNotExist = true)
        {
            // Returns an existing or a new ComObjectState and any state being tracked by the supplied comObject.
            Guid key;
            // The key found here is discarded. Only whether state already exists matters.
            var state = GetData(comObject, out key);
            if ((state == null) && createIfNotExist)
            {
                // New state starts with Sender null, SkipItemSendEvent false and StateCreated at
                // DateTime.MinValue, since none of them is set here.
                state = new ComObjectState();
                // If the Guid cannot be attached, the caller gets null rather than state nobody
                // could find again.
                if (!SetData(comObject, state))
                    state = null;
            }
            return state;
        }
        /// <summary>
        /// Retrieves the ComObjectState of a COM Object.
        /// Retrieves the Guid of the COM Object if it has ComObjectState associated with it.
        /// The converse of calling GetKey and then using the retrieved Key to query GetData must also succeed.
        /// </summary>
        /// <param name="comObject">The COM Object to lookup.</param>
        /// <param name="key">The referenced Guid.</param>
        /// <returns>The state stored for this COM Object, may return null if state not found.</returns>
        static private ComObjectState GetData(object comObject, out Guid key)
        {
            ComObjectState state = null;
            key = Guid.Empty;
            if (comObject != null)
            {
                // Any failure while reading the key or looking it up counts as "no state": key
                // stays Guid.Empty and the result is null.
                try
                {
                    Guid testKey = GetKey(comObject);
                    // Guid.Empty means no key has been attached yet.
                    if (testKey != Guid.Empty)
                    {
                        key = testKey;
                        ComObjectStateDictionary.TryGetValue(key, out state);
                    }
                }
                catch
                {
                }
            }
            return state;
        }
        /// <summary>
        /// Associates new state with the specified COM Object.
        /// </summary>
        /// <param name="comObject">The COM Object on which you want additional state.</param>
        /// <param name="state">The state that will be associated with the COM Object.</param>
        /// <returns>True if successful, false otherwise, could fail if generating the unique Guid failed or if the supplied state was null.</returns>
        static private bool SetData(object comObject, ComObjectState state)
        {
            Guid key;
            return SetData(comObject, state, out key);
        }
        /// <summary>
        /// Associates new state with the specified COM Object.
        /// </summary>
        /// <param name="comObject">The COM Object on which you want additional state.</param>
        /// <param name="state">The state that will be associated with the COM Object.</param>
        /// <param name="key">The referenced key.</param>
        /// <returns>True if successful, false otherwise, could fail if generating the unique Guid failed or if the supplied state was null or the COM Object is null.</returns>
        static private bool SetData(object comObject, ComObjectState state, out Guid key)
        {
            bool isDone = false;
            key = Guid.Empty;
            if ((comObject != null) && (state != null))
            {
                try
                {
                    bool success;
                    // An existing key is reused, so the new state replaces the old entry in the
                    // dictionary instead of adding a second one.
                    Guid testKey = GetKey(comObject);
                    if (testKey != Guid.Empty)
                    {
                        key = testKey;
                        success = true;
                    }
                    else
                    {
                        // A fresh Guid goes into the dictionary only after it is stored on the COM
                        // object. A failed SetKey leaves the dictionary untouched.
                        key = Guid.NewGuid();
                        success = SetKey(comObject, key);
                    }
                    if (success)
                    {
                        ComObjectStateDictionary[key] = state;
                        isDone = true;
                    }
                }
                catch
                {
                    isDone = false;
                }
                // On every failure path the out key is reset, so callers never see a Guid that has
                // no entry.
                if (!isDone)
                {
                    key = Guid.Empty;
                }
            }
            return isDone;
        }
        static private bool SetKey(object comObject, Guid key)
        {
            bool isDone = false;
            if ((comObject != null) && (key != Guid.Empty))
            {
                try
                {
                    // ComObjectInfoKey is one object shared by every COM object, so each object
                    // holds at most one Guid.
                    isDone = Marshal.SetComObjectData(comObject, ComObjectInfoKey, key);
                }
                catch
                {
                    isDone = false;
                }
            }
            return isDone;
        }

        static private Guid GetKey(object comObject)
        {
            Guid key = Guid.Empty;
            if (comObject != null)
            {
                try
                {
                    var data = Marshal.GetComObjectData(comObject, ComObjectInfoKey);
                    if (data != null)
                    {
                        // The stored data is always a Guid, because SetKey is the only writer
                        // under this key.
                        key = (Guid)data;
                    }
                }
                catch
                {
                    key = Guid.Empty;
                }
            }
            return key;
        }

        // Member variable to store all of the state per COM Object.
        static private readonly Dictionary<Guid, ComObjectState> ComObjectStateDictionary = new Dictionary<Guid, ComObjectState>();
        // Single object used as the key under which the Guid is stored on each COM Object.
        static private readonly object ComObjectInfoKey = new object();
    }

    // Arbitrary state that can be tagged to a running COM Object.
    public class ComObjectState
    {
        /// <summary>
        /// Fields are public and mutable. Every caller of GetData for the same COM object shares
        /// this one instance.
        /// </summary>
        public MailItemRecipient Sender = null;
        public bool SkipItemSendEvent = false;
        public DateTime StateCreated;
    }
}
