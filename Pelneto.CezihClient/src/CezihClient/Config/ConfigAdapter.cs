/*
 * Converts the JSON strings of the configuration parts into typed objects and lookup structures.
 * The provider factory also stores the user's medical activity and role on the adapter, where
 * later readers see them. MedicalFacilites indexes facilities by id and remembers the first one.
 * StornoConfig turns per-message-type rows into a set of disabled types and a map of expiry
 * intervals, which IsExpired checks against UTC now.
 */
using System;
using System.Collections.Generic;
using CezihContracts;
using Pelneto.Log;
using CezihClient.Infrastructure;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using Newtonsoft.Json;
using CalraVex.Infrastructure.Rabbit.MessagePart;

namespace CezihClient.Config
{
    /// <summary>
    /// Turns the JSON config parts into typed objects. Every factory throws CytaviaException on bad or
    /// null input, after logging any parse exception.
    /// </summary>
    public class ConfigAdapter : IConfigAdapter
	{
        private readonly IEntIkConventions _ikConventions;
        private readonly ILogger _logger;

        public string MedicalActivity { get; private set; }
        public UserRole CurrentUserRole { get; private set; }


        public ConfigAdapter(IEntIkConventions entIkConventions, ILogger logger)
        {
            _ikConventions = entIkConventions;
            _logger = logger;
        }

        public IEntIkConfig MakeEntIkConfig(string json)
        {
            IEntIkConfig config = null;
            try
            {
                config = JsonConvert.DeserializeObject<EntIkConfig>(json);
            }
            catch (Exception e)
            {
                _logger.LogException("MakeEntIkConfig json: " + json, e);
            }

            // A null argument makes JsonConvert throw, which is caught and logged above, and the
            // JSON text null deserializes to null, so both cases end in this exception.
            if (config == null)
            {
                throw new CytaviaException("MakeEntIk3Config cannot deserialize json: " + json);
            }

            return config;
        }

        public AppConfigPart MakeAppConfig(string json)
        {
            AppConfigPart config = null;
            try
            {
                config = JsonConvert.DeserializeObject<AppConfigPart>(json);
            }
            catch (Exception e)
            {
                _logger.LogException("MakeAppConfig json: " + json, e);
            }

            if (config == null)
            {
                throw new CytaviaException("MakeAppConfig cannot deserialize json: " + json);
            }

            return config;
        }

		public IProviderConfig MakeProviderConfig(string json, string aid)
		{
            IUser user = null;
            try
            {
                user = JsonConvert.DeserializeObject<User>(json);
            }
            catch (Exception e)
            {
                _logger.LogException("MakeProviderConfig json: " + json, e);
            }
            
            if(user == null)
            {
                throw new CytaviaException("MakeProviderConfig cannot deserialize json: " + json);
            }

            // MedicalActivity is assigned before the role is parsed, so a failed role parse still
            // leaves the new activity in place.
            MedicalActivity = user.medical_activity;
            try
            {
                // The parse ignores case, and Enum.Parse also accepts numeric text, even for
                // values UserRole does not define. A null or unmatched name surfaces as
                // CytaviaException.
                CurrentUserRole = (UserRole)Enum.Parse(typeof(UserRole), user.vrsta_djelatnika, true);
            }
            catch
            {
                throw new CytaviaException("Nepoznata vrsta djelatnika: " + user.vrsta_djelatnika);
            }

            return new ProviderConfig(_ikConventions, user, aid, string.Empty);
        }

        public IMedicalFacilities MakeMedicalFacilites(string json)
        {
            List<MedicalFacility> config = null;
            try
            {
                config = JsonConvert.DeserializeObject<List<MedicalFacility>>(json);
            }
            catch (Exception e)
            {
                _logger.LogException("MakeMedicalFacilites json: " + json, e);
            }

            if (config == null)
            {
                throw new CytaviaException("MakeMedicalFacilites cannot deserialize json: " + json);
            }

            return new MedicalFacilites(config, _ikConventions);
        }

        public IStornoConfig MakeStornoConfig(string json)
        {
            List<StornoConfigPart> config = null;
            try
            {
                config = JsonConvert.DeserializeObject<List<StornoConfigPart>>(json);
            }
            catch (Exception e)
            {
                _logger.LogException("MakeStornoConfig json: " + json, e);
            }

            if (config == null)
            {
                throw new CytaviaException("MakeStornoConfig cannot deserialize json: " + json);
            }

            return new StornoConfig(config);
        }
    }

	public class MedicalFacilites : IMedicalFacilities
	{
		private readonly System.Collections.Generic.Dictionary<string,IOrganizationConfig> _facilites;
		/// <summary>
		/// Holds the facility built from the first list entry, or stays null for an empty list.
		/// </summary>
		private readonly IOrganizationConfig _first;

		public MedicalFacilites(System.Collections.Generic.List<MedicalFacility> config, IEntIkConventions ikConventions)
		{
			Pelneto.Extensions.Preconditions.CheckNotNull(config, "config");

			_facilites = new System.Collections.Generic.Dictionary<string, IOrganizationConfig>();

			foreach(var mf in config)
            {
                var org = new OrganizationConfig(ikConventions, mf);
                
                if(_first == null)
                {
                    _first = org;
                }

                // Dictionary.Add throws on a repeated mf_id and on a null one, so such a list
                // fails the whole construction.
                _facilites.Add(mf.mf_id, org);
            }
		}

        public IOrganizationConfig GetOrganization(string mf_id)
        {
            // An unknown id returns null instead of throwing.
            _facilites.TryGetValue(mf_id, out IOrganizationConfig org);
			
            return org;
        }

		public IOrganizationConfig GetFirst()
        {
			return _first;
        }
	}

	public class StornoConfig : IStornoConfig
    {
        private readonly System.Collections.Generic.Dictionary<CezihMessage, TimeSpan> _stornoConfig;
        private readonly System.Collections.Generic.List<CezihMessage> _stornoDisabled;

        public StornoConfig(System.Collections.Generic.List<StornoConfigPart> config)
        {
            Pelneto.Extensions.Preconditions.CheckNotNull(config, "config");
            var stornoEnabled = "DYdy";

            _stornoConfig = new System.Collections.Generic.Dictionary<CezihMessage, TimeSpan>();
            _stornoDisabled = new System.Collections.Generic.List<CezihMessage>();

            foreach (var storno in config)
            {
                CezihMessage cezihMessage;
                TimeSpan time;
                try
                {
                    // message_type is formatted with the invariant culture and parsed as an enum
                    // name or number, ignoring case. A row that fails to parse is skipped, so its
                    // type is neither disabled nor given an interval.
                    cezihMessage = (CezihMessage)Enum.Parse(typeof(CezihMessage), storno.message_type.ToString(System.Globalization.CultureInfo.InvariantCulture), ignoreCase: true);
                }
                catch
                {
                    continue;
                }

                // Unknown is treated like an unparseable type and skipped.
                if (cezihMessage == CezihMessage.Unknown)
                {
                    continue;
                }

                // Contains does a substring test on "DYdy". Any single D/Y in either case enables
                // storno, and so does an empty string; a missing value disables it.
                if (storno.storno_enabled == null || !stornoEnabled.Contains(storno.storno_enabled))
                {
                    _stornoDisabled.Add(cezihMessage);
                    continue;
                }

                // An enabled type without an interval is neither disabled nor in the map, so
                // IsExpired returns false for it.
                if (string.IsNullOrWhiteSpace(storno.expiry_interval))
                {
                    continue;
                }

                // An interval that fails TryParse is dropped without logging. A second enabled row
                // with a valid interval for the same type makes Dictionary.Add throw.
                if (Pelneto.Core.Types.TimeInterval.TryParse(storno.expiry_interval, out time))
                {
                    _stornoConfig.Add(cezihMessage, time);
                }
                
            }
        }


        /// <summary>
        /// Disabled types count as expired regardless of time, and a creation time in the future
        /// never expires. Otherwise, a message is expired only when creation plus interval is
        /// before now. Example: with an interval of 2 h and creation at 10:00 UTC, the result is
        /// true at 12:30 UTC and false at 11:00. DateTime comparison ignores Kind, so
        /// messageCreated must already be UTC.
        /// </summary>
        public bool IsExpired(CezihMessage messageType, DateTime messageCreated)
        {
            if (_stornoDisabled.Contains(messageType))
            {
                return true;
            }

            if (messageCreated > DateTime.UtcNow)
            {
                return false;
            }

            return _stornoConfig.TryGetValue(messageType, out TimeSpan timeInterval) && messageCreated + timeInterval < DateTime.UtcNow;
        }

        public bool IsStornoDisabled(CezihMessage messageType)
        {
            return _stornoDisabled.Contains(messageType);
        }
    }
}
