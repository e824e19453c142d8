using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Patcher
{
    /// <summary>
    /// The server's file list: files to check, folders to create, files to delete before the
    /// update and archives to retire after it.
    /// </summary>
    public class PatchList
    {
        public List<PatchFile> PatchFiles { get; set; }
        public List<PatchDirectory> PatchDirectories { get; set; }
        public List<DeleteFile> DeleteFiles { get; set; }
        public List<DeleteFile> RetireFiles { get; set; }

        /// <summary>
        /// Reads the list with the reader settings of PatchCache.Load: no DTD, no resolver and a
        /// 16 MiB character cap.
        /// </summary>
        public static PatchList LoadFromXml(Stream stream)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, MaxCharactersInDocument = 16 * 1024 * 1024 };
            using (var reader = XmlReader.Create(stream, settings))
                return (PatchList)new XmlSerializer(typeof(PatchList)).Deserialize(reader);
        }
    }
}
