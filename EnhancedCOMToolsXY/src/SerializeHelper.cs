/*
 * Implements ISerializeHelper by forwarding binary serialization to and from a file straight to
 * the static Encryption methods.
 */
namespace EnhancedCOMToolsXY
{    
    public class SerializeHelper : ISerializeHelper
    {
        public void Binary_Serialize(string filename, object obj)
        {
            Encryption.Binary_Serialize(filename, obj);
        }

        public object Binary_UnSerialize(string filename)
        {
            return Encryption.Binary_UnSerialize(filename);
        }

         
    }
}
