// Stand-in for the end of the app's Android process (stubs/Device): the phone runs every launch in this one
// process, so before a launch it drops what the earlier app's process held, as a new process would not have it.
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace HeadlessPhone
{
    /// <summary>
    /// The app's process as the launcher starts it anew.
    /// </summary>
    internal static class AppProcess
    {
        /// <summary>
        /// Ends the earlier app's process: its MessagingCenter subscribers, network handlers and player go, and
        /// the static fields the app filled with its own objects (its singletons, made on first use) are emptied,
        /// so they are made anew and subscribe again. Fields their type's initializer sets keep their object.
        /// </summary>
        /// <param name="app">The app assembly.</param>
        public static void End(Assembly app)
        {
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Xamarin.Essentials.Connectivity.EndProcess();
            ((MediaManager.MediaManagerImplementation)MediaManager.CrossMediaManager.Current).EndProcess();
            var assemblies = new[] { app, Application.Current?.GetType().Assembly }.Where(a => a != null).Distinct().ToList();
            var singletons = assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsLiteral && f.FieldType.IsClass && assemblies.Contains(f.FieldType.Assembly) && !SetByInitializer(f));
            foreach (var field in singletons)
            {
                field.SetValue(null, null);
            }
        }

        /// <summary>
        /// Whether the static constructor of the field's type stores an object into it: an stsfld with the field's
        /// token not preceded by ldnull (an initializer "= null" leaves the field for the app to fill).
        /// </summary>
        private static bool SetByInitializer(FieldInfo field)
        {
            var il = field.DeclaringType.TypeInitializer?.GetMethodBody()?.GetILAsByteArray() ?? Array.Empty<byte>();
            var store = new byte[] { 0x80 }.Concat(BitConverter.GetBytes(field.MetadataToken)).ToArray();
            int at = il.AsSpan().IndexOf(store);
            return at > 0 && il[at - 1] != 0x14;
        }
    }
}
