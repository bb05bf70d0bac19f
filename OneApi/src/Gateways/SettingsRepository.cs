/*
 * Wraps the Visual Studio user settings store behind one lock-guarded shared instance, which must
 * first be created on the UI thread. On creation it builds the writable store through the shell
 * settings manager and hands it to SetStore. SetStore writes default settings when the
 * "Initialization" collection is absent. Otherwise it resets the offline samples directory if that
 * folder no longer exists. SetProperty creates a collection on demand before writing, and
 * GetSetting returns null for a missing collection or property.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Settings;
using Microsoft.VisualStudio.Settings;
using OneApi.Core.Constants;
using OneApi.Core.Contracts;
using OneApi.Core.Entities;
using System.Collections.Generic;

namespace OneApi.Gateways
{
	public class SettingsRepository : ISettingsRepository
	{
		private static readonly object key = new object();
		private static ISettingsRepository instance;
		public static ISettingsRepository Instance
		{
			get
			{
				lock (key)
				{
					if (instance == null)
					{
						instance = new SettingsRepository();
					}
					return instance;
				}
			}
		}
		
		public WritableSettingsStore Store { get; private set; }

		public bool Initialized => Store != null;

		private SettingsRepository()
		{
			// The shell settings manager is built from the global service provider, which requires
			// the UI thread.
			ThreadHelper.ThrowIfNotOnUIThread();
			Initialize();
		}

		private void Initialize()
		{
			ThreadHelper.ThrowIfNotOnUIThread();
			if (!Initialized)
			{
				var shellSettingsManager = new ShellSettingsManager(ServiceProvider.GlobalProvider);
				SetStore(shellSettingsManager.GetWritableSettingsStore(SettingsScope.UserSettings));
			}
		}

		/// <summary>
		/// The collection is created on demand, so writing to a new collection path needs no setup
		/// step.
		/// </summary>
		public void SetProperty(string collectionPath, string propertyName, bool value)
		{
			if (!Store.CollectionExists(collectionPath))
			{
				Store.CreateCollection(collectionPath);
			}

			Store.SetBoolean(collectionPath, propertyName, value);
		}

		public void SetProperty(string collectionPath, string propertyName, string value)
		{
			if (!Store.CollectionExists(collectionPath))
			{
				Store.CreateCollection(collectionPath);
			}

			Store.SetString(collectionPath, propertyName, value);
		}

		public object GetSetting(string collection, string property)
		{
			if(!Store.CollectionExists(collection))
			{
				return null;
			}

			if(!Store.PropertyExists(collection, property))
			{
				return null;
			}

			// Booleans written through SetBoolean are stored as Int32, so an Int32 property is
			// read back as bool. Any other stored type throws InvalidCastException.
			var propertyType = Store.GetPropertyType(collection, property);

			switch (propertyType)
			{
				case SettingsType.Int32:
					return Store.GetBoolean(collection, property);
				case SettingsType.String:
					return Store.GetString(collection, property);
				default:
					throw new System.InvalidCastException();
			}
		}

		public ISettingsRepository SetStore(object store)
		{
			// Takes an object so a store can be supplied from outside, and returns this so calls
			// can be chained.
			Store = store as WritableSettingsStore;

			if (!Store.CollectionExists("Initialization"))
			{
				var defaultSettings = new List<Setting>
				{
					SamplesSettings.OfflineSamplesActive,
					SamplesSettings.OfflineSamplesDirectory,
					SamplesSettings.IsInitialized
				};

				// The dynamic cast picks the bool or string SetProperty overload at runtime from
				// each default value's type.
				defaultSettings.ForEach(setting =>
					SetProperty(setting.Collection, setting.Property, (dynamic)setting.DefaultValue));
			}
			else
			{
				CheckOfflineSamplesDirectory(Store);
			}

			return this;
		}

		private void CheckOfflineSamplesDirectory(WritableSettingsStore store)
		{
			string path = store.GetString(SamplesSettings.OfflineSamplesDirectory.Collection,
				SamplesSettings.OfflineSamplesDirectory.Property);

			// A blank path, or one whose folder no longer exists, is overwritten with the default
			// offline samples directory.
			if (string.IsNullOrEmpty(path) || string.IsNullOrWhiteSpace(path) || !System.IO.Directory.Exists(path))
			{
				store.SetString(SamplesSettings.OfflineSamplesDirectory.Collection,
					SamplesSettings.OfflineSamplesDirectory.Property, (string)SamplesSettings.OfflineSamplesDirectory.DefaultValue);
			} 
		}
	}
}
