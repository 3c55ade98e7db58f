using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A node of a text config file: named values and named child nodes, in file order. The file has
/// one entry a line: "key = value" for a value, "key {" opening a child node that "}" closes.
/// Blank lines and lines starting with '#' are skipped; a value in double quotes loses its quotes.
/// </summary>
public class ConfigNode
{
    private readonly List<string> _keys = new List<string>();
    private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
    private readonly Dictionary<string, ConfigNode> _children = new Dictionary<string, ConfigNode>();

    public static ConfigNode Load(string path)
    {
        ConfigNode root = new ConfigNode();
        Stack<ConfigNode> open = new Stack<ConfigNode>();
        open.Push(root);
        int number = 0;
        foreach (string raw in File.ReadAllLines(path))
        {
            number++;
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line == "}")
            {
                if (open.Count == 1)
                {
                    throw new FormatException(path + "(" + number + "): '}' without an open node.");
                }
                open.Pop();
            }
            else if (line.EndsWith("{"))
            {
                ConfigNode child = new ConfigNode();
                open.Peek().Add(line.Substring(0, line.Length - 1).Trim(), null, child);
                open.Push(child);
            }
            else
            {
                int equals = line.IndexOf('=');
                if (equals <= 0)
                {
                    throw new FormatException(path + "(" + number + "): expected 'key = value'.");
                }
                string value = line.Substring(equals + 1).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
                open.Peek().Add(line.Substring(0, equals).Trim(), value, null);
            }
        }
        if (open.Count != 1)
        {
            throw new FormatException(path + ": a node is not closed.");
        }
        return root;
    }

    /// <summary>
    /// The names of the values and child nodes, in file order.
    /// </summary>
    public IEnumerable<string> GetKeys()
    {
        return _keys;
    }

    /// <summary>
    /// The child node of that name, or null.
    /// </summary>
    public ConfigNode Child(string name)
    {
        ConfigNode child;
        return _children.TryGetValue(name, out child) ? child : null;
    }

    public bool TryGetValue(string key, ref string value)
    {
        string found;
        if (!_values.TryGetValue(key, out found))
        {
            return false;
        }
        value = found;
        return true;
    }

    private void Add(string key, string value, ConfigNode child)
    {
        if (_values.ContainsKey(key) || _children.ContainsKey(key))
        {
            throw new FormatException("'" + key + "' is given twice.");
        }
        _keys.Add(key);
        if (child != null)
        {
            _children.Add(key, child);
        }
        else
        {
            _values.Add(key, value);
        }
    }
}
