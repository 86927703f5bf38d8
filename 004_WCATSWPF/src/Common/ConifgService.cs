/*
 * Loads one JSON config file into Value, falling back to a freshly created default, and writes
 * Value back on Save. The constructor resolves the config type, looks up its ConfigAttribute,
 * builds the file path under the config folder, then tries to read and deserialize the file. Text
 * keeps the raw JSON, or the serialized default when the file is missing or unreadable. The
 * implicit conversion lets callers use the service directly as a T.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing.Printing;
using System.Windows.Media.Animation;
using WCATSWPF.Common;

namespace WCATSWPF.Common;

/// <summary>
/// 配置服务
/// </summary>
public class ConifgService<T>
{
    public static implicit operator T(ConifgService<T> obj)
    {
        return obj.Value;
    }

    public string Text { get; set; } = null;
    public T Value { get; set; } = default;
    public ConfigAttribute Attribute { get; set; }
    public Type type { get; }

    /// <summary>
    /// 配置文件名
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// 构造指定创建对象的委托。
    /// 如果无法转换为泛型指定的类型则抛出异常，如果是类则会调用委托创建对象（如果为null则使用默认委托，如果默认D委托失败则抛出异常），如果是值类型则仍为default（通常为null）
    /// </summary>
    /// <param name="creater"></param>
    /// <exception cref="Exception"></exception>
    public ConifgService(Func<T> creater, bool isSaveNew = false)
    {
        type = typeof(T);

        //兼容IValue
        if (type.IsGenericType)
        {
            if (type.GenericTypeArguments.Length != 1)
            {
                throw new Exception($"{type}:{nameof(type.GenericTypeArguments)}.Length != 1");
            }
            var libType = typeof(IValue<>).MakeGenericType(type.GenericTypeArguments);
            if (!libType.IsAssignableFrom(type))
            {
                throw new Exception($"{type}:{libType}");
            }
            type = type.GenericTypeArguments.First();
        }

        Attribute = ConfigHelper.GetConfigAttribute(type);
        var file = Helpers.GetRelativeFile(Helpers.PathService.Config, Attribute.GetFileName());
        FileName = file;
        try
        {
            if (File.Exists(FileName))
            {
                Text = Helpers.ReadTextEx(FileName);
                Value = Helpers.JsonDeserializeObject<T>(Text) ?? throw new Exception();
            }
        }
        catch (Exception ex)
        {
            Text = null;
        }

        if (string.IsNullOrEmpty(Text))
        {
            // Value types keep default; only class types call creater to build the default value.
            if (typeof(T).IsClass)
            {
                Value = creater();
            }
            Text = Helpers.JsonSerializeObject(Value);

            // The default is written to disk only when asked; otherwise nothing is written until
            // Save.
            if (isSaveNew)
            {
                Helpers.WriteText(file, Text);
            }
        }
    }


    public void Save()
    {
        Helpers.WriteText(FileName, Helpers.JsonSerializeObject(Value));
    }
}
