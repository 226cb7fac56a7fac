namespace BrataRen.Framework.Services
{
    /// <summary>
    /// A provider that is handed another provider it depends on before the locator boots.
    /// </summary>
    public interface IHasOPDependency<T>
    {
        void RegisterProvider(T provider);
    }
}
