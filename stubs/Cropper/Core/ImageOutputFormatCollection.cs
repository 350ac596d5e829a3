// Stand-in for Cropper's list of output formats, looked up by file extension.
using System;
using System.Collections.Generic;

namespace Fusion8.Cropper.Core
{
    public class ImageOutputFormatCollection : List<IPersistableImageFormat>
    {
        /// <summary>
        /// The format for this extension, or null.
        /// </summary>
        public IPersistableImageFormat this[string extension]
        {
            get { return Find(f => string.Equals(f.Extension, extension, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
