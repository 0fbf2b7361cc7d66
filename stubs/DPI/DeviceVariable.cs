// Stand-in for the DPI device's variable (DPI.Client, not served by any registry): a named device value that the
// device hands out by name (ClientFDADevice.GetOrCreateVariable) and that tells its listeners when told to.
namespace DPI.Client
{
    internal sealed class DeviceVariable : global::DPI.Common.IVariable
    {
        public DeviceVariable(string name) { Name = name; }
        public string Name { get; }
        public object Value { get; private set; }
        public event global::SOLRELIO.ValueChangedDelegate ValueChanged;
        public void Close() { ValueChanged = null; }
        public void FireValueChanged() => ValueChanged?.Invoke(this, new global::SOLRELIO.ValueChangedEventArgs());
        public void UpdateOldValue() { }
        public void UpdateValue(object p0) { Value = p0; }
    }
}
