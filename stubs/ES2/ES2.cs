// Stand-in for Easy Save 2 (ES2, ES2Writer, ES2Reader), the save-file library the game writes its saves with. A
// path that is not rooted is a file in Application.persistentDataPath, as in ES2. A file is the values in the order
// written, each behind a one-byte type code, so a read of another type than was written throws, as a corrupt or
// misread save does.
using System;
using System.IO;
using UnityEngine;

public static class ES2
{
    internal static string FullPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }

    public static bool Exists(string path)
    {
        return File.Exists(FullPath(path));
    }

    public static void Delete(string path)
    {
        File.Delete(FullPath(path));
    }
}

public class ES2Writer : IDisposable
{
    string m_path;
    MemoryStream m_stream = new MemoryStream();
    BinaryWriter m_writer;

    ES2Writer(string path)
    {
        m_path = ES2.FullPath(path);
        m_writer = new BinaryWriter(m_stream);
    }

    public static ES2Writer Create(string path)
    {
        return new ES2Writer(path);
    }

    public void Write<T>(T param)
    {
        object value = param;
        TypeCode code = value == null ? TypeCode.Empty : Type.GetTypeCode(value.GetType());
        m_writer.Write((byte)code);
        switch (code)
        {
            case TypeCode.Empty: break;
            case TypeCode.Boolean: m_writer.Write((bool)value); break;
            case TypeCode.String: m_writer.Write((string)value); break;
            case TypeCode.Single:
            case TypeCode.Double: m_writer.Write(Convert.ToDouble(value)); break;
            case TypeCode.DateTime: m_writer.Write(((DateTime)value).Ticks); break;
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.Int32:
            case TypeCode.Int64: m_writer.Write(Convert.ToInt64(value)); break;
            default: throw new NotSupportedException("ES2Writer cannot write " + value.GetType());
        }
    }

    /// <summary>Writes what was written so far to the file, replacing it.</summary>
    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(m_path));
        File.WriteAllBytes(m_path, m_stream.ToArray());
    }

    public void Dispose()
    {
        m_writer.Dispose();
    }
}

public class ES2Reader : IDisposable
{
    BinaryReader m_reader;

    ES2Reader(string path)
    {
        m_reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(ES2.FullPath(path))));
    }

    public static ES2Reader Create(string path)
    {
        return new ES2Reader(path);
    }

    public T Read<T>()
    {
        TypeCode code = Type.GetTypeCode(typeof(T));
        TypeCode written = (TypeCode)m_reader.ReadByte();
        if (written == TypeCode.Empty && !typeof(T).IsValueType)
        {
            return default(T);
        }
        if (written != code)
        {
            throw new InvalidDataException("ES2Reader: expected " + code + " but the file holds " + written);
        }
        switch (code)
        {
            case TypeCode.Boolean: return (T)(object)m_reader.ReadBoolean();
            case TypeCode.String: return (T)(object)m_reader.ReadString();
            case TypeCode.Single:
            case TypeCode.Double: return (T)Convert.ChangeType(m_reader.ReadDouble(), typeof(T));
            case TypeCode.DateTime: return (T)(object)new DateTime(m_reader.ReadInt64());
        }
        long number = m_reader.ReadInt64();
        return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), number) : (T)Convert.ChangeType(number, typeof(T));
    }

    public void Dispose()
    {
        m_reader.Dispose();
    }
}
