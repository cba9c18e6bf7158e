/*
 * Secure-attachment event whose typed properties each write a matching entry into Properties when
 * set, and whose Name comes from Action. Keys appear only after their property is assigned, so an
 * event with nothing set sends only BaseEvent's fields. AttachmentEvent derives from it and
 * replaces the Action mapping.
 */
using System.Collections.Generic;
using System.Linq;
using Torletra.Json.Outlook;

namespace Torletra.Analytics.Model
{
    public class SecureAttachmentEvent : BaseEvent
    {
        private List<string> _authorizations;
        private bool _isManaged = false;
        private bool _isReattachedPfpFile = false;
        private AttachmentAction _action;
        private SecureAttachmentType _type;
        private string _fileType;
        private object _fileSize;

        public SecureAttachmentEvent(UserSettingsOutlook userSettings) : base(userSettings)
        {
        }

        public List<string> Authorizations
        {
            get { return _authorizations; }
            set
            {
                _authorizations = value;
                SetProperty("authorizations", _authorizations);
                // The derived flags are recomputed on every assignment, with case-insensitive
                // matching. ["Watermark"] sets isWatermarked true and isPfpFile false. A null list
                // sets both false and stores null under "authorizations".
                SetProperty("isPfpFile", _authorizations?.Contains("persistent-protection", System.StringComparer.OrdinalIgnoreCase) ?? false);
                SetProperty("isWatermarked", _authorizations?.Contains("watermark", System.StringComparer.OrdinalIgnoreCase) ?? false);
            }
        }

        public bool IsManaged
        {
            get { return _isManaged; }
            set
            {
                _isManaged = value;
                SetProperty("isManaged", _isManaged);
            }
        }

        public bool IsReattachedPfpFile
        {
            get { return _isReattachedPfpFile; }
            set
            {
                _isReattachedPfpFile = value;
                SetProperty("isReattachedPfpFile", _isReattachedPfpFile);
            }
        }

        public virtual AttachmentAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                // Only Pressed and Downloaded rename the event; other actions leave Name
                // unchanged.
                if (value == AttachmentAction.Pressed)
                {
                    Name = "Secure Attachment Pressed";
                }
                else if (value == AttachmentAction.Downloaded)
                {
                    Name = "Secure Attachment Downloaded";
                }
            }
        }

        public SecureAttachmentType AttachmentType
        {
            get { return _type; }
            set
            {
                _type = value;
                // Other types store the value but write no "attachmentType" and leave any earlier
                // one in place.
                if (value == SecureAttachmentType.Downloadable)
                {
                    SetProperty("attachmentType", "downloadable");
                }
                else if (value == SecureAttachmentType.Watermarked)
                {
                    SetProperty("attachmentType", "watermarked");
                }
            }
        }

        public string FileType
        {
            get { return _fileType; }
            set
            {
                _fileType = value;
                SetProperty("fileType", value);
            }
        }

        /// <summary>
        /// Stored as whatever object is given, without conversion, so the value sent keeps the
        /// caller's type.
        /// </summary>
        public object FileSize
        {
            get { return _fileSize; }
            set
            {
                _fileSize = value;
                SetProperty("fileSize", value);
            }
        }
    }
}
