/*
 * Round-trips a pen list through its default file: one instance saves, a fresh one loads, and the
 * name, width, colour and SaveFilter must survive.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace SymeTro.Tests
{
    public class TmtCustomPenListTests
    {
        [Fact]
        public void SavedPensLoadBackWithTheirNameWidthColourAndTheSaveFilter()
        {
            TmtCustomPenList saved = new TmtCustomPenList();
            saved.Add(new TmtCustomPen { Name = "a", Width = 5, Color = Color.Green });
            saved.SaveFilter = 3;
            saved.Save();

            TmtCustomPenList loaded = new TmtCustomPenList();
            loaded.Load();
            // Deleted right after loading so later tests start without a pens file.
            File.Delete(loaded.FileName);
            Assert.Equal(3, loaded.SaveFilter);
            TmtCustomPen pen = Assert.Single(loaded);
            Assert.Equal("a", pen.Name);
            Assert.Equal(5, pen.Width);
            Assert.Equal(Color.Green.ToArgb(), pen.Color.ToArgb());
        }
    }
}
