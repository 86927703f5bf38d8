/*
 * A plain container that groups a web request, a stream to read from, a byte buffer and a memory
 * stream into one object.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Threading;

namespace GifImageLib;

internal class WebReadState {
    public System.Net.WebRequest webRequest;
    public MemoryStream memoryStream;

    public System.IO.Stream readStream;
    public byte[] buffer;
}
