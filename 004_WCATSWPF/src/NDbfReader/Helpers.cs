using System;
using System.IO;
using System.Text.Json;
using WCATSWPF.NDbfReader;

namespace WCATSWPF.NDbfReader;

interface IParentTable
{
    /// <summary>
    /// Gives shared access to the table's header and underlying stream.
    /// </summary>
    Header Header {get;}
    Stream Stream {get;}
    /// <summary>
    /// Call this before touching the Stream, so that use after disposal is rejected.
    /// </summary>
    void ThrowIfDisposed();
}

/// <summary>
/// 原生数据类型
/// </summary>
public static class NativeColumnType
{
    /// <summary>
    /// <see cref="DateTime"/>。
    /// </summary>
    public const byte Date = (byte)'D';
    /// <summary>
    /// <see cref="DateTime"/>。
    /// </summary>
    public const byte FoxProDateTime = (byte)'T';
    /// <summary>
    /// <see cref="Double"/>。
    /// </summary>
    public const byte Float = (byte)'F';
    /// <summary>
    /// <see cref="String"/>。
    /// </summary>
    public const byte Char = (byte)'C';
    /// <summary>
    /// <see cref="Boolean"/>。
    /// </summary>
    public const byte Logical = (byte)'L';
    /// <summary>
    /// <see cref="Int32"/>
    /// </summary>
    public const byte Long = (byte)'I';
    /// <summary>
    /// <see cref="Decimal"/>
    /// </summary>
    public const byte Numeric = (byte)'N';
}
