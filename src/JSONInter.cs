using System.Collections.Generic;

/// <summary>
/// JSON round trip of a T. Deserialize returns a T built from the dictionary, the receiver acting
/// as a factory; GenerateDico gives a JSON-ready dictionary and Serialize its MiniJSON text.
/// </summary>
public interface JSONInter<T>
{
    T Deserialize(Dictionary<string, object> _data);
    Dictionary<string, object> GenerateDico();
    string Serialize();
}
