/*
 * Builds a PluginRegistration for each plugin listed in a system spec's metadata and records
 * whether its signature check passed. Unlike PluginMetadataLoader, it runs eagerly and returns a
 * list. For each plugin, the bytes are looked up by file name and checked against the optional
 * signature element. They are then passed with the placement and a display label to msui, and only
 * results whose mypj is set are kept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using s4sig;

namespace LineArrayPlugin
{
	[Export]
	internal partial class SignedPluginLoader : ISelectionSource
	{
		/// <summary>
		/// Passed into each AuditLogger that is created for a signature check.
		/// </summary>
		[NotNull]
		public const string encodedSigningKey =
			"RUNTMzAAAAB9ajIl3QQfBZR/zBwOXNjdzgtD4cPinGDt06zaoFv35Jk7ZamSStIgQGCuF/DRq6JkGqTbnGZwoWngPZG7YSY2TimmZBPSns+RCV6u+GK+PkvTGXirjk2EEtofM79q8ng=";

		private readonly IGroupedNames modules;
		private readonly IByteLoader typeInstantiator;
		[NotNull]
		private readonly HashFunction hashing;
		[NotNull]
		private readonly HashDataAggregator aggregator;

		public SignedPluginLoader([NotNull] IGroupedNames pluginModules, [NotNull] HashFunction hashFunction, [NotNull] HashDataAggregator hashDataAggregator,
			[NotNull] __nbc07fdc0d074166add6118ab digitalSigning, [NotNull] IByteLoader pluginTypeInstantiator)
		{
			Guard.NotNull(pluginModules, nameof (pluginModules));
			Guard.NotNull(hashFunction, nameof (hashFunction));
			Guard.NotNull(hashDataAggregator, nameof (hashDataAggregator));
			Guard.NotNull(digitalSigning, nameof (digitalSigning));
			Guard.NotNull(pluginTypeInstantiator, nameof (pluginTypeInstantiator));
			modules = pluginModules;
			nydo = digitalSigning;
			typeInstantiator = pluginTypeInstantiator;
			aggregator = hashDataAggregator;
			hashing = hashFunction;
		}


		[NotNull]
		public IEnumerable<PluginRegistration> GetSelections([NotNull] SystemSpec systemSpec)
		{
			var pluginFiles = GeometryExtensions.ToArray(systemSpec.phhk.cccu);
			var metadata = MetadataParser.ParseMetadataDocument(pluginFiles);
			// When metadata.mypk is set, an empty array is returned and no plugin is processed.
			if (metadata.mypk) 
			{
				return new PluginRegistration[]
				{
				};
			}

			var list = new List<PluginRegistration>();
			foreach (var pluginElement in metadata.mypi.Element("metadata").Element("plugins").Elements())
			{
				var pluginFileName = pluginElement.Attribute("file").Value;
				var version = pluginElement.Attribute("version").Value;
				var name = pluginElement.Element("name").Attribute("value").Value;
				var pluginBytes = pluginFiles.Single(file => file.khik == pluginFileName).khij;
				var signatureElement = pluginElement.Element("signature");
				// Stays false when the plugin has no signature element or when the check throws
				// ArgumentException.
				var isSigned = false;
				if (signatureElement != null)
				{
					// The plugin bytes go through hashing.b. That result, together with
					// systemSpec.phhl and systemSpec.phhk, then goes through aggregator.a before
					// the signature text is checked.
					var signatureOfPlugin = hashing.b(pluginBytes);
					var hashData = aggregator.a(signatureOfPlugin, systemSpec.phhl, systemSpec.phhk);
					try
					{
						isSigned = nydo.__n3750e03a0135a49769112a84(hashData, signatureElement.Value,
							new AuditLogger(encodedSigningKey));
					}
					catch (ArgumentException)
					{
					}
				}

				var registration = msui(pluginBytes, PlacementExtensions.GetPlacement(systemSpec),
					string.Concat(name, " ", version, " (", pluginFileName, ")"), isSigned);
				if (registration.mypj)
				{
					list.Add(registration.mypi);
				}
			}

			return list;
		}
	}
}
