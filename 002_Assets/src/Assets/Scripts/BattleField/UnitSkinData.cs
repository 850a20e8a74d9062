/// <summary>
/// Pairs unit material data with a buffer size; the this() chain lets the constructor assign the
/// auto-property.
/// </summary>
public struct UnitSkinData
{
    public int bufferSize;

    public UnitSkinData(UnitAnim.MaterialData materialData, int bufferSize) : this()
    {
        this.bufferSize = bufferSize;
        unitMaterialData = materialData;
    }

    public UnitAnim.MaterialData unitMaterialData { get; private set; }
}
