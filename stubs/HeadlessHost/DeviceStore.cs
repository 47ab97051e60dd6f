// Stands in for the phone's key-value storage behind Preferences (shared preferences) and
// SecureStorage: a JSON file under the app's data root, read back on the next boot.
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace HeadlessHost;

sealed class DeviceStore : IPreferences, ISecureStorage
{
    readonly string _path;
    readonly Dictionary<string, Dictionary<string, string>> _data;

    public DeviceStore(string path)
    {
        _path = path;
        _data = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
            : new();
    }

    Dictionary<string, string> Group(string sharedName)
    {
        sharedName ??= "";
        return _data.TryGetValue(sharedName, out var group) ? group : _data[sharedName] = new();
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
        File.WriteAllText(_path, JsonSerializer.Serialize(_data));
    }

    public bool ContainsKey(string key, string sharedName = null)
    {
        lock (_data) return Group(sharedName).ContainsKey(key);
    }

    public void Remove(string key, string sharedName = null)
    {
        lock (_data) { Group(sharedName).Remove(key); Save(); }
    }

    public void Clear(string sharedName = null)
    {
        lock (_data) { Group(sharedName).Clear(); Save(); }
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (_data)
        {
            if (value == null)
                Group(sharedName).Remove(key);
            else
                Group(sharedName)[key] = JsonSerializer.Serialize(value);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        lock (_data)
            return Group(sharedName).TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
    }

    /// <summary>
    /// SecureStorage here uses the same plain-JSON default group as Preferences, unlike MAUI's
    /// SecureStorage, which encrypts its values. A key set through either is seen by both, and
    /// RemoveAll also clears the default preferences.
    /// </summary>
    public Task<string> GetAsync(string key) => Task.FromResult(Get<string>(key, null));

    public Task SetAsync(string key, string value)
    {
        Set(key, value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        lock (_data)
        {
            var removed = Group(null).Remove(key);
            Save();
            return removed;
        }
    }

    public void RemoveAll() => Clear();
}
