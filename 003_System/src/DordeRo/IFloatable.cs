using System.Windows.Input;

namespace DordeRo
{
    public delegate void FloatEventHandler(object sender, FloatEventArgs e);

    /// <summary>
    /// A view model whose view can leave its frame for a floating window and come back.
    /// </summary>
    public interface IFloatable
    {
        ICommand FloatCommand { get; }

        event FloatEventHandler FloatRequest;

        event EventHandler UnfloatRequest;
    }
}
