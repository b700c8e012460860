/*
 * Exception type for import errors, whose message is shown to the user.
 */
using System;

namespace Torrimex.Navsuite.DorteZa
{
    class FileImportException : Exception
    {
        internal FileImportException() : base() { }
        internal FileImportException(string msg) : base(msg) { }
    }
}
