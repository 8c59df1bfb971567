// Stand-in for Xamarin.Essentials.DeviceInfo, DevicePlatform and DeviceIdiom (not usable on this
// platform): the stand-in phone is an Android phone, in agreement with Device.RuntimePlatform.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Facts about the phone.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// The phone's operating system.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>
        /// The phone's form factor.
        /// </summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    /// <summary>
    /// An operating system, compared by name.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        /// <summary>Android.</summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        /// <summary>iOS.</summary>
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        /// <summary>Equal when the names are equal.</summary>
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        /// <summary>Not equal when the names differ.</summary>
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        /// <summary>Compares names.</summary>
        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        /// <summary>Compares names.</summary>
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        /// <summary>Hash of the name.</summary>
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        /// <summary>The name.</summary>
        public override string ToString() => _name ?? string.Empty;
    }

    /// <summary>
    /// A form factor, compared by name.
    /// </summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            _name = name;
        }

        /// <summary>Phone.</summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        /// <summary>Tablet.</summary>
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        /// <summary>Equal when the names are equal.</summary>
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        /// <summary>Not equal when the names differ.</summary>
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);

        /// <summary>Compares names.</summary>
        public bool Equals(DeviceIdiom other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        /// <summary>Compares names.</summary>
        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        /// <summary>Hash of the name.</summary>
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        /// <summary>The name.</summary>
        public override string ToString() => _name ?? string.Empty;
    }
}
