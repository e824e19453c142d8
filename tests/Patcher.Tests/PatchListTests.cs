/*
 * Checks PatchList.LoadFromXml against the server's list format. Every section is read,
 * SizeSpecified is set only where a Size element is present, and a document with a DTD is refused.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

namespace Patcher.Tests
{
    public class PatchListTests
    {
        private static PatchList Load(string xml)
        {
            return PatchList.LoadFromXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void LoadFromXmlReadsEveryEntryAndMarksOnlyGivenSizes()
        {
            // Hash holds 32 hex characters and SHA256 holds 64. Retired archives are written as
            // DeleteFile elements inside RetireFiles.
            var list = Load(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><PatchList>" +
                "<PatchFiles>" +
                "<PatchFile><Name>pack/a.eix</Name><Hash>0123456789abcdef0123456789abcdef</Hash><Size>42</Size></PatchFile>" +
                "<PatchFile><Name>b.exe</Name><SHA256>" + new string('a', 64) + "</SHA256></PatchFile>" +
                "</PatchFiles>" +
                "<PatchDirectories><PatchDirectory><Name>pack</Name></PatchDirectory></PatchDirectories>" +
                "<DeleteFiles><DeleteFile><Name>old.dll</Name></DeleteFile></DeleteFiles>" +
                "<RetireFiles><DeleteFile><Name>pack/old.epk</Name></DeleteFile></RetireFiles>" +
                "</PatchList>");

            Assert.Equal(2, list.PatchFiles.Count);
            Assert.Equal("pack/a.eix", list.PatchFiles[0].Name);
            Assert.Equal("0123456789abcdef0123456789abcdef", list.PatchFiles[0].Hash);
            Assert.True(list.PatchFiles[0].SizeSpecified);
            Assert.Equal(42, list.PatchFiles[0].Size);
            Assert.Equal(new string('a', 64), list.PatchFiles[1].SHA256);
            // Without a Size element SizeSpecified stays false, which tells an absent size from a
            // size of 0.
            Assert.False(list.PatchFiles[1].SizeSpecified);
            Assert.Equal("pack", Assert.Single(list.PatchDirectories).Name);
            Assert.Equal("old.dll", Assert.Single(list.DeleteFiles).Name);
            Assert.Equal("pack/old.epk", Assert.Single(list.RetireFiles).Name);
        }

        [Fact]
        public void LoadFromXmlRefusesDtd()
        {
            // XmlSerializer wraps the reader's XmlException for the prohibited DOCTYPE in an
            // InvalidOperationException, so the cause is checked as the inner exception and the
            // entity is never expanded.
            var error = Assert.Throws<InvalidOperationException>(() =>
                Load("<!DOCTYPE PatchList [<!ENTITY name \"x\">]><PatchList><PatchFiles><PatchFile><Name>&name;</Name></PatchFile></PatchFiles></PatchList>"));
            Assert.IsType<XmlException>(error.InnerException);
        }
    }
}
