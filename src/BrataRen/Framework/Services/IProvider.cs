namespace BrataRen.Framework.Services
{
    /// <summary>
    /// A service registered with the ServiceLocator. Boot calls Awake on every provider, then Start
    /// on every provider; Destroy runs when the locator is booted again.
    /// </summary>
    public interface IProvider
    {
        void Awake();

        void Start();

        void Destroy();
    }
}
