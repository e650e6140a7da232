/*
 * Looks up text by area and source string, and raises Changed to trigger a refresh.
 */
using System;

namespace _Project.Develop.Runtime.Utilities.Foundation.Text
{
    public interface ITextLocalizer
    {
        event Action Changed;
        string Get(string area, string source);
    }
}
