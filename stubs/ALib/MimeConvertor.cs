// Stand-in for ALib's MimeConvertor class: ALib is not in this repository. MimeKit does the work.
using System.IO;
using System.Text;
using MimeKit;

namespace ALib.Data.IO.Convertion
{
    public static class MimeConvertor
    {
        public static string FileToMime(string path)
        {
            using (FileStream input = File.OpenRead(path))
            {
                MimePart part = new MimePart(MimeTypes.GetMimeType(path));
                part.Content = new MimeContent(input);
                part.ContentTransferEncoding = ContentEncoding.Base64;
                part.FileName = Path.GetFileName(path);
                return part.ToString();
            }
        }

        public static void MimeToFile(string mime, string path)
        {
            using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(mime)))
            {
                MimePart part = (MimePart)MimeEntity.Load(input);
                using (FileStream output = File.Create(path))
                {
                    part.Content.DecodeTo(output);
                }
            }
        }
    }
}
