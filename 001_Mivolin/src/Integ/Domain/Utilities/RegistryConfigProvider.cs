/*
 * Concrete RegistryConfigProviderBase that passes each of the four abstract get and set calls to
 * one RegistryEditor created in the constructor, so every typed setting in the base class reads
 * and writes the Windows registry. The two-argument forms use the editor's default-value and
 * key-only overloads.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.Utilities
{
    [ExcludeFromCodeCoverage]
    public class RegistryConfigProvider : RegistryConfigProviderBase
	{
		private readonly RegistryEditor _registryEditor;

		public RegistryConfigProvider()
		{
			_registryEditor = new RegistryEditor();
		}

		#region Overriden Abstract Methods
		protected override string GetConfigValue(string key, string defaultValue)
        {
            return _registryEditor.GetRegistryValueOrDefault(key, defaultValue);
        }

		protected override string GetConfigValue(string key, string valueName, string defaultValue)
		{
			return _registryEditor.GetRegistryValue(key, valueName, defaultValue);
		}

		protected override void SetConfigValue(string key, string valueName, string value)
		{
            _registryEditor.SetRegistryValue(key, valueName, value);
		}

        protected override void SetConfigValue(string key, string value)
        {
            _registryEditor.SetRegistryValue(key, value);
        }

		#endregion
	}
}
