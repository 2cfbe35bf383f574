/*
 * Ties the database to this installation at boot by comparing an identity GUID on the newest
 * version storage record with one kept in a databaseid.txt file. A match is only logged. A missing
 * or differing file logs an error and, unless the record is already marked resolved, writes the
 * explanation into UpgradeIssue and turns off Job Server capability for this server. When no
 * record holds an identity yet, a fresh GUID is generated, written to the file and stored on the
 * newest record.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.IO;
using System.Linq;

namespace RenroNix
{
	public class CheckDatabaseIdentity : IBootInitializable
	{
		public void Initialize()
		{
			ORM<DecisionsVersionStorage> orm = new ORM<DecisionsVersionStorage>();
			// Only records whose DBSettingsId is set are fetched, and the latest of them by
			// VersionDate is taken as the holder of the identity.
			var records = orm.Fetch(new WhereCondition[] {
				new FieldWhereCondition(
					ORMFieldAttribute.GetFieldNameFromPropertyName("DBSettingsId"),
					QueryMatchType.NotEqual,
					null
				)
			}, false, false);
			if (records != null && records.Length > 0)
			{
				var storageRecord = records.OrderBy(x => x.VersionDate).Last();
				string assignedIDinDB = storageRecord.DBSettingsId;
				string existingDBIdValue = DBIdentityFileName;
				if (!String.IsNullOrEmpty(existingDBIdValue) && File.Exists(existingDBIdValue))
				{
					string readDBIdValue = null;
					readDBIdValue = File.ReadAllText(existingDBIdValue);
					// The file text is compared case-insensitively with no trimming; on a mismatch
					// the file is left unchanged, so the mismatch is reported again on every boot.
					if (readDBIdValue.Equals(assignedIDinDB, StringComparison.OrdinalIgnoreCase))
					{
						LogConstants.SYSTEM.Warn("Database Identity confirmed on startup.");
					}
					else
					{
						// A mismatch and a missing file take the same path: both are treated as
						// the database having come from elsewhere.
						DatabaseIdentityNoMatchActions(orm, storageRecord, existingDBIdValue);
					}
				}
				else
				{
					DatabaseIdentityNoMatchActions(orm, storageRecord, existingDBIdValue);
				}
			} 
			else
			{
				// Reached only when no record carries an identity, which covers a fresh database
				// as well as one that predates the identity field.
				SetNewDatabaseId(orm, null);
			}
		}

		private void DatabaseIdentityNoMatchActions(ORM<DecisionsVersionStorage> orm, DecisionsVersionStorage latestVersionRecord, string fileNameToStore)
		{
			var explanation = $"Database {latestVersionRecord.DBSettingsId} was moved from another system.\r\n\r\nJobs and background work will be suspended by disabling Job Server capability on this server.\r\nPlease check system validations and clear this issue.";
			LogConstants.SYSTEM.Error(explanation);
			// A record with ResolvedBy set still logs the error, but it is not stamped again and
			// the Job Server flag is left alone.
			if (String.IsNullOrEmpty(latestVersionRecord.ResolvedBy))
			{
				latestVersionRecord.UpgradeIssue = explanation;
				orm.Store(latestVersionRecord);
				DisableJobServerDueToFailedCheck();
			}
		}

		private void DisableJobServerDueToFailedCheck()
		{
			var psOrm = new ORM<PlatformServer>();
			LogConstants.SYSTEM.Error("Getting this platform server to disable job server capability.");
			// GetMe or the store can throw when this server has no record yet; the failure is
			// logged as a warning and the boot goes on with Job Server capability unchanged.
			try
			{
				var currentServer = PlatformServer.GetMe();
				currentServer.CanBeJobServer = false;
				LogConstants.SYSTEM.Error("Storing platform server");
				psOrm.Store(currentServer);
			}
			catch (Exception e)
			{
				LogConstants.SYSTEM.Warn("Could not get server record to force Job Server value to false.  This is likely a new setup, allowing process to continue. Error detail: {0}", e.ToString());
			}
		}

		private void SetNewDatabaseId(DynamicORM orm, DecisionsVersionStorage storageRecord)
		{
			string generatedID = Guid.NewGuid().ToString();
			LogConstants.SYSTEM.Warn("Establishing new database identity value of: {0}", generatedID);
			File.WriteAllText(DBIdentityFileName, generatedID);
			if (storageRecord == null)
			{
				// This fetch ignores DBSettingsId, so the newest record of any kind receives the
				// id; on an empty table a new record is created with the current time and version
				// label.
				var records = (DecisionsVersionStorage[])orm.Fetch(typeof(DecisionsVersionStorage), false, false);
				if (records != null && records.Length > 0)
				{
					storageRecord = records.OrderBy(x => x.VersionDate).Last();
				}
				else
				{
					storageRecord = new DecisionsVersionStorage() { VersionDate = DateTime.Now, VersionLabel = DecisionsVersion.VERSION };
				}
			}
			storageRecord.DBSettingsId = generatedID;
			orm.Store(storageRecord);
		}
		
		public int Ordinal
		{
			get
			{
				return 2300;
			}
		}

		public InitializableHost[] Environments
		{
			get
			{
				return new InitializableHost[]{
					InitializableHost.Console,
					InitializableHost.Hosting
				};
			}
		}

		public InitializablePhase Phase
		{
			get
			{
				return InitializablePhase.Backend;
			}
		}

		public string Name
		{
			get { return "Check Database Identity"; }
		}

		private string DBIdentityFileName
		{
			get
			{
				// Example: with instance settings based at <base> the file is
				// <base>\databaseid.txt; without them it is Control\databaseid.txt under the
				// instance base directory from the general settings.
				if (Settings.InstanceSettings != null)
				{
					return Path.Combine(Settings.InstanceSettings.BaseDirectory, "databaseid.txt");
				}
				var settings = Settings.GetSettings();
				return Path.Combine(settings.InstanceBaseDirectory, "Control", "databaseid.txt");
			}
		}
	}
}
