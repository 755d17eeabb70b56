/*
 * Chooses the deploy technology for an update from the current framework, the configured policy
 * and the installed framework version string. The checks run in order: current framework, then
 * policy, then a prefix match of the installed version against the selector table, then a
 * fallback.
 */
using Pelneto.Core;
using System;
using System.Collections.Generic;

namespace SyreLia.Update {
    public class UpdateDeployTechnologyPolicyManager {
        private readonly CytaviaUpdateNetFrameworkPolicy _policy;
        private readonly string _installedFramework;
        /// <summary>
        /// Maps each technology to version prefixes; an installed version such as "4.7.2" matches
        /// the "4.7" entry.
        /// </summary>
        private readonly Dictionary<DeployTechnology, List<string>> _deploySelector;

        public UpdateDeployTechnologyPolicyManager(CytaviaUpdateNetFrameworkPolicy policy, string installedFramework) {
            _policy = policy;
            _installedFramework = installedFramework;
            _deploySelector = new Dictionary<DeployTechnology, List<string>>() {
                { DeployTechnology.DotNetFramework, new List<string>() { "4.6", "4.7", "4.8"}},
            };
        }

        public DeployTechnology SelectDeployTechnology(DeployTechnology currentFrameworkVersion) {
            //ako pelneto radi u dotnetframework onda update nastavlja raditi u dotnetframework
            if (currentFrameworkVersion == DeployTechnology.DotNetFramework) {
                return DeployTechnology.DotNetFramework;
            }
            if (_policy == CytaviaUpdateNetFrameworkPolicy.AnyFramework) {
                return DeployTechnology.DotNetFramework;
            }
            // Reached only when neither check above returned, so _installedFramework must then be
            // non-null for StartsWith. With DotNetFramework as the selector's only key, this loop
            // and the fallback both yield DotNetFramework.
            foreach (var item in _deploySelector) {
                DeployTechnology deployTechnology = item.Key;
                foreach (var str in item.Value) {
                    if (_installedFramework.StartsWith(str, StringComparison.InvariantCulture)) {
                        return deployTechnology;
                    }
                }
            }
            return DeployTechnology.DotNetFramework;
        }
    }
}
