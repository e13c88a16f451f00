/*
 * Round-trip tests for ResourceFileHelper: each writes entries to a .resx file, reads it back, and
 * checks that item types, values, comments and non-text resources survive. Both work in temporary
 * files they delete at the end.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using ResXer.Entities;
using ResXer.Helpers;
using Xunit;

namespace ResXer.Tests {
    public class ResourceFileHelperTests {

        [Fact]
        public void SavedFileOpensWithEveryEntry() {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var fileName = Path.Combine(folder, "Resource.resx");
            var imageFileName = Path.Combine(folder, "Logo.png");
            // A real image file is needed because the referenced bitmap item keeps only its path
            // as Value; a blank 4×2 PNG is enough.
            new Bitmap(4, 2).Save(imageFileName, ImageFormat.Png);

            ResourceFileHelper.WriteResourceFile(new ResXItem[] {
                new ResXItem { Key = "Hello", Value = "Hallo Welt", Comment = "Gruss" },
                new ResXItem { Key = "Empty" },
                new ResXReferencedBitmapItem { Key = "Logo", Value = imageFileName },
                new ResXEmbeddedBitmapItem { Key = "Icon", Bitmap = new Bitmap(3, 5) }
            }, fileName);
            // The keys written are distinct, so ToDictionary lets each assertion look up an entry
            // by name; a repeated key would throw here.
            var items = ResourceFileHelper.ReadResourceFile(fileName).ToDictionary(x => x.Key);

            Assert.Equal(4, items.Count);
            Assert.Equal(typeof(ResXItem), items["Hello"].GetType());
            Assert.Equal("Hallo Welt", items["Hello"].Value);
            Assert.Equal("Gruss", items["Hello"].Comment);
            // The entry given only a key must come back as a plain text item whose value and
            // comment are both empty strings, not null.
            Assert.Equal(typeof(ResXItem), items["Empty"].GetType());
            Assert.Equal("", items["Empty"].Value);
            Assert.Equal("", items["Empty"].Comment);
            Assert.IsType<ResXReferencedBitmapItem>(items["Logo"]);
            Assert.Equal(imageFileName, items["Logo"].Value);
            var icon = Assert.IsType<ResXEmbeddedBitmapItem>(items["Icon"]);
            Assert.Equal(new Size(3, 5), icon.Bitmap.Size);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SavingKeepsOtherResourcesAsTheyWere() {
            var fileName = Path.GetTempFileName();
            using (var writer = new ResXResourceWriter(fileName)) {
                writer.AddResource("Data", new byte[] { 1, 2, 3 });
                writer.AddResource("Number", 42);
            }

            // Reading and rewriting the same file checks that resources the helper does not edit,
            // a byte array and an int, keep their type and content.
            ResourceFileHelper.WriteResourceFile(ResourceFileHelper.ReadResourceFile(fileName), fileName);
            using (var reader = new ResXResourceReader(fileName)) {
                var values = reader.Cast<DictionaryEntry>().ToDictionary(x => (string)x.Key, x => x.Value);
                Assert.Equal(new byte[] { 1, 2, 3 }, values["Data"]);
                Assert.Equal(42, values["Number"]);
            }
            File.Delete(fileName);
        }
    }
}
