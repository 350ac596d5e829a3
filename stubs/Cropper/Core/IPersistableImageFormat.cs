// Stand-in for Cropper's output format contract: a file extension and a way to write a captured image.
using System.Drawing;

namespace Fusion8.Cropper.Core
{
    public interface IPersistableImageFormat
    {
        string Extension { get; }

        void Save(Image image, string fileName);
    }
}
