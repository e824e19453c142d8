/*
 * Carries a single file name through its settable Name property.
 */
using System.Windows;

namespace Patcher
{
    public class DeleteFile
    {
        public string Name { get; set; }
    }
}
