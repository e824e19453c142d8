/*
 * Data for one file entry; XmlSerializer uses SizeSpecified to decide whether Size is written or
 * was present.
 */
using System.Xml.Serialization;

namespace Patcher
{
	public class PatchFile
	{
		public string Name { get; set; }
		public string Hash { get; set; }
		public string SHA256 { get; set; }
		public long Size { get; set; }
		[XmlIgnore] public bool SizeSpecified { get; set; }
	}
}
