/*
 * Exposes one read-write Exception property for callers to set and read.
 */
using System;

namespace Torletra.Interfaces
{
    public interface ILastException
    {
        Exception LastException { get; set;}
    }
}
