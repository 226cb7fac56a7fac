/// <summary>
/// Which of a renderer's materials a material swap replaces.
/// </summary>
public enum MaterialTypeID
{
    Material,
    SharedMaterial,
}
