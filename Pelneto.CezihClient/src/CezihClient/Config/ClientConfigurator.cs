/*
 * Keeps five configuration parts for one user, each as data plus hash, and keeps them in step with
 * the server: app, Ent IK, user, medical facility and storno. RequestConfig loads the stored copy
 * when no user hash is held yet, then sends every current hash together with a machine status
 * report. The response handler, registered once in the constructor, replaces only the parts the
 * server did not mark with the OK value. It persists the full set when anything changed and
 * signals the shared wait handle. ClientStatusReport builds that report as JSON and tolerates
 * failures of each hardware probe.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Pelneto.Log;
using Pelneto.Review;
using CalraVex.Infrastructure.Rabbit;
using TorneVan.Wmi;
using CezihContracts;
using CezihSqlite.Repository;
using EasyNetQ;
using Newtonsoft.Json;


namespace CezihClient.Config
{

	public class ClientConfigurator : IClientConfigurator
	{

		public string UserId { get; private set; }
		public string Ticket { get; private set; }

		public string AppConfigData { get; private set; }
		public string AppConfigHash { get; private set; }

		public string EntIkConfigData { get; private set; }
		public string EntIkConfigHash { get; private set; }

		public string UserData { get; private set; }
		public string UserHash { get; private set; }

		public string MedicalFacilityData { get; private set; }
		public string MedicalFacilityHash { get; private set; }

		public string StornoConfigData { get; private set; }
		public string StornoConfigHash { get; private set; }

        
        private readonly ILogger _logger;
		private readonly IRepository _storageManager;
		private readonly EventWaitHandle _configOK;
		private readonly IFenmeNexControlBusConnector _fenmeNexConnector;

		public ClientConfigurator(string userId, IFenmeNexControlBusConnector fenmeNexConnector, IRepository storageManager, EventWaitHandle configOK, ILogger log)
		{
		    UserId = userId;
			_fenmeNexConnector = fenmeNexConnector;
			_storageManager = storageManager;
			_configOK = configOK;
			_logger = log;

			// Registered in the constructor, so every instance has its response handler attached
			// before RequestConfig can send anything.
			RegisterResponseAction();
		}

		/// <summary>
		/// When nothing is stored for this user, all properties keep their values, so on a first
		/// run the request carries null hashes.
		/// </summary>
		public void ReadConfigFromLocalStorage()
		{
			var cfgEnv = _storageManager.GetConfigByUserId(UserId);

			if (cfgEnv == null)
				return;

			AppConfigData = cfgEnv.AppConfig;
			AppConfigHash = cfgEnv.AppConfigHash;

			EntIkConfigData = cfgEnv.EntIkConfig;
			EntIkConfigHash = cfgEnv.EntIkConfigHash;

			UserData = cfgEnv.User;
			UserHash = cfgEnv.UserHash;

			MedicalFacilityData = cfgEnv.MedicalFacility;
			MedicalFacilityHash = cfgEnv.MedicalFacilityHash;

			StornoConfigData = cfgEnv.StornoConfig;
			StornoConfigHash = cfgEnv.StornoConfigHash;
		}

		/// <summary>
		/// The message and its info are ignored; any command routed here just triggers a fresh
		/// request.
		/// </summary>
		public void Config(IMessage<CommandToClient> message, MessageReceivedInfo info)
		{
			RequestConfig();
		}

		public void RequestConfig()
		{
			// Only the user hash is tested, but when a stored envelope exists, all five parts are
			// reloaded from it, overwriting any values held in memory.
			if (string.IsNullOrWhiteSpace(UserHash))
			{
				ReadConfigFromLocalStorage();
			}

			var model = ClientStatusReport.Get(_logger);

			_fenmeNexConnector.SendConfigRequest(model, UserId, AppConfigHash, EntIkConfigHash, UserHash, MedicalFacilityHash, StornoConfigHash);
		}

		private void RegisterResponseAction()
		{
			// A part equal to this marker means the server's copy matches the hash that was sent,
			// so the held data and hash are kept.
			var ok = _fenmeNexConnector.RmqConventions.ConfigResponseOK;

			_fenmeNexConnector.RegisterOnConfigResponseAction(result =>
			{
				bool newConfig = false;
				// The ticket is taken from every response, whether or not any part changed.
				Ticket = result.Ticket;

				if (result.AppConfig != ok)
				{
					AppConfigData = result.AppConfig;
					AppConfigHash = result.AppConfigHash;

					_logger.LogStatus("AppConfig Configuration changed");

					newConfig = true;
				}

				if (result.User != ok)
				{
					UserData = result.User;
					UserHash = result.UserHash;

					_logger.LogStatus("User Configuration changed");
					newConfig = true;
				}

				if (result.MedicalFacility != ok)
				{
					MedicalFacilityData = result.MedicalFacility;
					MedicalFacilityHash = result.MedicalFacilityHash;

					_logger.LogStatus("MedicalFacility Configuration changed");
					newConfig = true;
				}

				if (result.EntIkConfig != ok)
				{
					EntIkConfigData = result.EntIkConfig;
					EntIkConfigHash = result.EntIkConfigHash;

					_logger.LogStatus("Ent IK Configuration changed");

					newConfig = true;
				}

                if (result.StornoConfig != ok)
                {
                    StornoConfigData = result.StornoConfig;
                    StornoConfigHash = result.StornoConfigHash;

                    _logger.LogStatus("Storno Configuration changed");

                    newConfig = true;
                }

				// If WriteConfig returns false, the wait handle is not set, although the in-memory
				// parts have already been updated.
				if (newConfig)
				{
					if (_storageManager.WriteConfig(new ConfigEnvelope(UserId, AppConfigData, AppConfigHash, EntIkConfigData, EntIkConfigHash, UserData, UserHash, MedicalFacilityData, MedicalFacilityHash, StornoConfigData, StornoConfigHash)))
						_configOK.Set();
					return;
				}

				_logger.LogStatus("Configuration not changed.");
				_configOK.Set();
			});
		}


	}

    /// <summary>
    /// Each probe runs in its own try block, so a failing probe leaves an empty list under its key
    /// instead of losing the report. For example, if only the printer query throws, the JSON still
    /// has all five keys, with "printer":[].
    /// </summary>
    public static class ClientStatusReport
    {
        public static string Get(ILogger logger)
        {
            var report = new ClientStatusReporter(logger);

            var net = new List<Dictionary<string, string>>();
            try
            {
                net = report.GetNetworkData();
            }
            catch (Exception)
            {
            }

            var win = new List<Dictionary<string, string>>();
            try
            {
                win = report.GetWinData(default(WmiManager));
            }
            catch (Exception)
            {
            }

            var printer = new List<Dictionary<string, string>>();
            try
            {
                printer = report.GetPrinterData(default(WmiManager));
            }
            catch (Exception)
            {
            }

            var disk = new List<Dictionary<string, string>>();
            try
            {
                disk = report.GetDiskData(default(WmiManager));
            }
            catch (Exception)
            {
            }

            var cpu = new List<Dictionary<string, string>>();
            try
            {
                cpu = report.GetCpuData(default(WmiManager));
            }
            catch (Exception)
            {
            }

            try
            {
                var info = new Dictionary<string, List<Dictionary<string, string>>>
                {
                    { "windows", win },
                    { "cpu", cpu },
                    { "disk", disk },
                    { "printer", printer },
                    { "network", net },
                };

                var json = JsonConvert.SerializeObject(info);
                return json;
            }
            catch (Exception)
            {
            }

            // Reached only if building or serializing the final dictionary throws; the config
            // request then carries an empty report.
            return string.Empty;
        }
    }
}
