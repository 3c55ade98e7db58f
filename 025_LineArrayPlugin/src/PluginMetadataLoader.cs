/*
 * Reads the plugin metadata XML from a system spec's files and turns each listed plugin into a
 * PluginManifest. GetItems is an iterator, so parsing, the format-version check and plugin
 * instantiation run only when the result is enumerated. Each plugin's bytes are found by file name
 * and loaded through IByteLoader as IPluginInfo to get its module lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using S4.Plugin;


namespace LineArrayPlugin
{
	[Export]
	class PluginMetadataLoader : IItemSource
	{
		/// <summary>
		/// Used in place of both module lists when pluginInstance.mypk is set.
		/// </summary>
		private const string UnknownPluginModule = "unknown_because_plugin_info_failed_to_instantiate";
		private readonly IRangeLimits supportedFormatVersion;
		private readonly IByteLoader typeInstantiator;


		public PluginMetadataLoader([NotNull] IRangeLimits supportedPluginMetadataFormatVersion, [NotNull] IByteLoader pluginTypeInstantiator)
		{
			Guard.NotNull(supportedPluginMetadataFormatVersion, nameof (supportedPluginMetadataFormatVersion));
			Guard.NotNull(pluginTypeInstantiator, nameof (pluginTypeInstantiator));
			supportedFormatVersion = supportedPluginMetadataFormatVersion;
			typeInstantiator = pluginTypeInstantiator;
		}


		[NotNull]
		public IEnumerable<PluginManifest> GetItems([NotNull] SystemSpec systemSpec)
		{
			var pluginFiles = GeometryExtensions.ToArray(systemSpec.phhk.cccu);
			var metadata = MetadataParser.ParseMetadataDocument(pluginFiles);
			// When metadata.mypk is set, the sequence ends empty without any version validation.
			if (metadata.mypk)
			{
				yield break;
			}

			ValidateFormatVersion(metadata.mypi);
			var pluginElements = metadata.mypi.Element("metadata").Element("plugins").Elements();
			foreach (var pluginElement in pluginElements)
			{
				var name = pluginElement.Element("name").Attribute("value").Value;
				var version = pluginElement.Attribute("version").Value;
				var fileName = pluginElement.Attribute("file").Value;
				// Single throws unless exactly one file's khik equals the file attribute.
				var pluginInstance = typeInstantiator.LoadFromBytes<IPluginInfo>(pluginFiles.Single(file => file.khik == fileName).khij);
				var necessityAttribute = pluginElement.Attribute("necessityForGll");
				string necessity;
				if (necessityAttribute == null)
				{
					necessity = null;
				}
				else
				{
					necessity = necessityAttribute.Value.ToLower(CultureInfo.InvariantCulture);
				}

				// The attribute is compared case-insensitively, so "True" and "TRUE" both count. A
				// missing attribute or any other value gives false.
				bool necessityForGll = necessity == "true";
				// Each plugin element is expected to contain exceptionsFromNecessityForGll. The
				// name attributes of its product children become the exception list.
				var productNames = from e in pluginElement.Element("exceptionsFromNecessityForGll")
						.Elements("product")
					select e.Attribute("name").Value;
				var exceptionsFromNecessityForGll = productNames.ToArray();
				if (pluginInstance.mypk)
				{
					yield return new PluginManifest(name, version, necessityForGll,
						new List<string>
						{
							UnknownPluginModule
						},
						new List<string>
						{
							UnknownPluginModule
						}, exceptionsFromNecessityForGll);
				}
				else
				{
					yield return new PluginManifest(name,version,necessityForGll,pluginInstance.mypi.MandatoryPluginModules,pluginInstance.mypi.OptionalPluginModules,exceptionsFromNecessityForGll);
				}
			}
		}


		private void ValidateFormatVersion([NotNull] XContainer document)
		{
			var versionAttribute = document.Element("metadata").Attribute("version");
			var major = 1;
			var minor = 0;
			if (versionAttribute != null)
			{
				// "2.3" gives major 2 and minor 3, and "2" keeps minor at 0. Without the attribute
				// the version is 1.0. int.Parse throws on non-numeric parts.
				var parts = (from v in versionAttribute.Value.Split('.')
					select int.Parse(v)).ToArray();
				major = parts[0];
				if (parts.Length > 1)
				{
					minor = parts[1];
				}
			}

			// Only major is compared: the check passes when supportedFormatVersion.Minimum is at
			// least major. Minor appears only in the exception message.
			if (supportedFormatVersion.Minimum >= major)
			{
				return;
			}

			throw new InvalidOperationException(string.Format("The format of the plugin metadata ({0}.{1}) is not supported ({2}.{3}).", major, minor, supportedFormatVersion.Minimum, supportedFormatVersion.Maximum));
		}
	}
}
