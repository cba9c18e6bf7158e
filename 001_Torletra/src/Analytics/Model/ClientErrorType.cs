/*
 * Two error kinds pinned to 0 and 1, so reordering keeps their numbers.
 */
using System;

namespace Torletra.Analytics.Model
{
    public enum ClientErrorType
    {
        Exception = 0,
        Application = 1
    }
}
