/*
 * Routed event arguments that carry an exception along with the usual routed event and source.
 */
using System;
using System.Windows;

namespace GifImageLib;

public class GifImageExceptionRoutedEventArgs
    : RoutedEventArgs {
    public Exception ErrorException;

    public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj)
        : base(routedEvent, obj) {
    }
}
