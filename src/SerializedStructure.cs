/*
 * Holds an object as a BinaryFormatter byte array. The constructor and Set serialize into bytes,
 * and each Get<T> call deserializes a new object from them and casts it to T.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[Serializable]
public class SerializedStructure
{
    public byte[] bytes;

    public SerializedStructure(object o)
    {
        Set(o);
    }
    
    public void Set(object o)
    {
       BinaryFormatter bf = new BinaryFormatter();

       MemoryStream ms = new MemoryStream();
       bf.Serialize(ms, o);

       bytes = ms.ToArray();
    }

    public T Get<T>()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(bytes);

        return (T)bf.Deserialize(ms);
    }
}
