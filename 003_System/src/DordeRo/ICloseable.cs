namespace DordeRo
{
    /// <summary>
    /// A view model that is told before its view closes.
    /// </summary>
    public interface ICloseable
    {
        event EventHandler RequestClosing;

        void PrevRequestClose();
    }
}
