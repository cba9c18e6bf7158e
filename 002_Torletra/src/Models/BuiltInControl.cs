/*
 * A mutable struct with one Pressed flag, copied by value on each assignment.
 */
namespace Torletra.Models
{
    public struct BuiltInControl
    {
        public bool Pressed;
    }
}
