namespace World
{
    /// <summary>
    /// A brush of which the editor keeps a chosen variant; replacing a cell carries it over.
    /// </summary>
    public class TileBrushEx : TileBrush
    {
        public int m_iVariantId;
    }
}
