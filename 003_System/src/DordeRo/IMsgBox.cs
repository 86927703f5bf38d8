namespace DordeRo
{
    /// <summary>
    /// Content of a message box that is told which button closed it; OnYes may throw to keep the box open.
    /// </summary>
    public interface IMsgBox
    {
        void OnYes();

        void OnNo();
    }
}
