// Stand-in for Mono.Android (not usable on this platform): Android.Runtime, the hooks of the generated Resource
// designer class and the GeneratedEnum marker of bound callbacks.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Names the generated Resource class of an Android assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceDesignerAttribute"/> class.
        /// </summary>
        /// <param name="fullName">The full name of the Resource class.</param>
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        /// <summary>
        /// Gets the full name of the Resource class.
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the Resource class belongs to the application.
        /// </summary>
        public bool IsApplication { get; set; }
    }

    /// <summary>
    /// Keeps the resource ids of the generated Resource classes in line with the packaged resources.
    /// </summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// Brings library resource ids in line with the application's. This platform packages no
        /// Android resources of libraries, so every id is already final and nothing changes.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }

    /// <summary>
    /// Marks a parameter whose int values the binding turned into an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
