namespace ResXer.Entities {
    /// <summary>
    /// Referenzierte Grafik: Value ist der Pfad der Bilddatei.
    /// </summary>
    internal class ResXReferencedBitmapItem : ResXItem {
    }
}
