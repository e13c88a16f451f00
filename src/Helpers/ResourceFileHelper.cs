/*
 * Converts between a .resx file and a flat list of ResXItem objects. ReadResourceFile sorts each
 * data node into a linked bitmap (keeping its path), an embedded bitmap (keeping the image) or a
 * plain item that also keeps its ResXDataNode. WriteResourceFile rebuilds one node per item by the
 * same three cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Resources;
using ResXer.Entities;

namespace ResXer.Helpers {
    internal static class ResourceFileHelper {

        public static IEnumerable<ResXItem> ReadResourceFile(string fileName) {

            var list = new List<ResXItem>();
            var resxReader = new ResXResourceReader(fileName);
            // Use the path to the resources file as a base path to resolve binary data file automatically.
            resxReader.BasePath = Path.GetDirectoryName(fileName);
            // With data nodes the enumerator's values are ResXDataNode objects that carry name,
            // comment and file reference; without this setting the cast below would fail.
            resxReader.UseResXDataNodes = true;
            var enumerator = resxReader.GetEnumerator();

            while (enumerator.MoveNext()) {

                var dataNode = (ResXDataNode)enumerator.Value;
                ResXItem item = null;

                // Bitmap has no string form of its own, so Convert.ToString gives its type name;
                // this one test catches both embedded and linked images.
                if (Convert.ToString(dataNode.GetValue((ITypeResolutionService)null)) == "System.Drawing.Bitmap") {
                    if (dataNode.FileRef != null) {
                        // referenzierte Grafiken
                        item = new ResXReferencedBitmapItem();
                        // The path is kept as written in the file reference, relative or absolute,
                        // and the writer puts it back as it is.
                        item.Value = dataNode.FileRef.FileName;
                    }
                    else {
                        // eingebettete Grafiken
                        item = new ResXEmbeddedBitmapItem();
                        (item as ResXEmbeddedBitmapItem).Bitmap = dataNode.GetValue((ITypeResolutionService)null) as Bitmap;
                    }
                }
                else {
                    item = new ResXItem();
                    item.Value = Convert.ToString(dataNode.GetValue((ITypeResolutionService)null));
                    // Keeping the node lets WriteResourceFile write the entry in its original type
                    // instead of as the string in Value.
                    item.DataNode = dataNode;
                }

                // Text-Eintrag
                item.Key = dataNode.Name;
                item.Comment = !String.IsNullOrEmpty(dataNode.Comment) ? dataNode.Comment : "";
                list.Add(item);
            }
            resxReader.Close();

            return list;
        }


        public static void WriteResourceFile(IEnumerable<ResXItem> items, string fileName) {

            // delete file
            if (File.Exists(fileName)) {
                File.Delete(fileName);
            }

            // write file
            using (var resx = new ResXResourceWriter(fileName)) {

                ResXDataNode dataNode;
                foreach (var item in items) {

                    // The bitmap subtypes are tested before DataNode, so images are always rebuilt
                    // from the item, and only items without a node are written as plain strings.
                    if (item is ResXReferencedBitmapItem) {
                        // referenzierte Grafiken
                        dataNode = new ResXDataNode(
                           item.Key, new ResXFileRef(item.Value, typeof(Bitmap).AssemblyQualifiedName));
                    }
                    else if (item is ResXEmbeddedBitmapItem) {
                        // eingebettete Grafiken
                        dataNode = new ResXDataNode(
                           item.Key, (item as ResXEmbeddedBitmapItem).Bitmap);
                    }
                    else if (item.DataNode != null) {
                        // unveränderte Einträge (Zahlen, Icons, Byte-Arrays, Dateiverweise) wie gelesen
                        dataNode = item.DataNode;
                        // A reused node takes over an edited key, but its stored value is written
                        // as it was read.
                        dataNode.Name = item.Key;
                    }
                    else {
                        dataNode = new ResXDataNode(
                           item.Key, item.Value);
                    }

                    // Set after the branches so every node, including a reused one, gets the
                    // item's current comment.
                    dataNode.Comment = item.Comment;
                    resx.AddResource(dataNode);
                }

                // write file
                resx.Generate();
                resx.Close();
            }
        }
    }
}
