/*
 * Plain data holder carrying a single directory name.
 */
namespace Patcher
{
	public class PatchDirectory
	{
		public string Name { get; set; }
	}
}
