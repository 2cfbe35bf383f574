/*
 * Adds web HTTP and XML web HTTP endpoint definitions alongside the control instance's basic HTTP
 * endpoints during boot. It reads the endpoint array from the settings and copies it into a list.
 * For the first basic HTTP endpoint with no security, and for the first with transport security,
 * it appends each companion that is missing, on the same port and with the same security mode. The
 * settings are written back and saved only when at least one endpoint was appended, so running it
 * again over saved settings finds everything present and changes nothing.
 */
using System;
using TorveNor.ServiceLayer.Services.ServiceManagement;
using TorveNor.ServiceLayer;
using System.Collections.Generic;
using System.Linq;
using TorveNor;

namespace RenroNix.BootInitializers
{
    /// <summary>
    /// Update Service Endpoints
    /// </summary>
    public class EnsureServiceEndpoints : IBootInitializable
    {
        public void Initialize()
        {
            // Any append sets this flag; the write-back at the end is skipped while it stays
            // false.
            bool changed = false;

            EndPointDefinition[] existingEndpoints = Settings.GetSettings().ControlInstanceEndpoints;
            // The copy keeps every existing endpoint in its original order, and new ones go at the
            // end; the presence checks below read the original array, not this list.
            var endPoints = new List<EndPointDefinition>(existingEndpoints);


            // GetType() == typeof(...) matches the exact type only, so a subclass of
            // BasicHTTPEndPointDefinition is not picked up; when several endpoints match, only the
            // first is used.
            var basicHttpEndPoint = existingEndpoints.FirstOrDefault(cep => cep.GetType() == typeof(BasicHTTPEndPointDefinition) && ((BasicHTTPEndPointDefinition)cep).SecurityMode == BasicHttpSecurityType.None) as BasicHTTPEndPointDefinition;
            // The presence checks compare type and port but not security mode, so a web HTTP
            // endpoint on the same port with transport security counts as present here.
            if (basicHttpEndPoint != null)
            {
                // Check if a web http endpoint is there
                if (!existingEndpoints.Any(cep => cep.GetType() == typeof(WebHTTPBindingEndPointDefinition) && (cep as WebHTTPBindingEndPointDefinition).Port == basicHttpEndPoint.Port))

                {
                    // Add WEB http Endpoint
                    endPoints.Add(new WebHTTPBindingEndPointDefinition()
                    {
                        MaxReceivedMessageSize = 20971520,
                        MaxArrayLength = 20971520,
                        ReceiveTimeoutSeconds = 1200, // 20 minutes
                        SendTimeoutSeconds = 1200,
                        Host = "localhost",
                        Port = basicHttpEndPoint.Port,
                        SecurityMode = SecurityType.None
                    });
                    // Each appended definition takes its port from the basic endpoint; the limits
                    // of 20971520 (20 × 1024 × 1024) and the 1200-second timeouts are repeated in
                    // all four appends, so a change to one belongs in all of them.
                    changed = true;
                }

                // Check if an XML web http endpoint is there
                if (!existingEndpoints.Any(cep => cep.GetType() == typeof(XMLWebHttpEndpointDefinition) && (cep as WebHTTPBindingEndPointDefinition).Port == basicHttpEndPoint.Port))
                {
                    // Add XML WEB http Endpoint
                    endPoints.Add(new XMLWebHttpEndpointDefinition()
                    {
                        MaxReceivedMessageSize = 20971520,
                        MaxArrayLength = 20971520,
                        ReceiveTimeoutSeconds = 1200, // 20 minutes
                        SendTimeoutSeconds = 1200,
                        Host = "localhost",
                        Port = basicHttpEndPoint.Port,
                        SecurityMode = SecurityType.None
                    });
                    changed = true;
                }

            }

            // The same pairing for the transport-secured basic endpoint; if it shares a port with
            // the non-secure one, both security variants are appended, because the checks never
            // see the first block's additions.
            var basicHttpsEndPoint = existingEndpoints.FirstOrDefault(cep => cep.GetType() == typeof(BasicHTTPEndPointDefinition) && ((BasicHTTPEndPointDefinition)cep).SecurityMode == BasicHttpSecurityType.Transport) as BasicHTTPEndPointDefinition;
            if (basicHttpsEndPoint != null)
            {
                // Check if a web http endpoint is there
                if (!existingEndpoints.Any(cep => cep.GetType() == typeof(WebHTTPBindingEndPointDefinition) && ((WebHTTPBindingEndPointDefinition)cep).Port == basicHttpsEndPoint.Port))
                {
                    // Add WEB http Endpoint
                    endPoints.Add(new WebHTTPBindingEndPointDefinition()
                    {
                        MaxReceivedMessageSize = 20971520,
                        MaxArrayLength = 20971520,
                        ReceiveTimeoutSeconds = 1200, // 20 minutes
                        SendTimeoutSeconds = 1200,
                        Host = "localhost",
                        Port = basicHttpsEndPoint.Port,
                        SecurityMode = SecurityType.Transport
                    });
                    changed = true;
                }

                // Check if an XML web http endpoint is there
                if (!existingEndpoints.Any(cep => cep.GetType() == typeof(XMLWebHttpEndpointDefinition) && (cep as WebHTTPBindingEndPointDefinition).Port == basicHttpsEndPoint.Port))
                {
                    // Add XML WEB http Endpoint
                    endPoints.Add(new XMLWebHttpEndpointDefinition()
                    {
                        MaxReceivedMessageSize = 20971520,
                        MaxArrayLength = 20971520,
                        ReceiveTimeoutSeconds = 1200, // 20 minutes
                        SendTimeoutSeconds = 1200,
                        Host = "localhost",
                        Port = basicHttpsEndPoint.Port,
                        SecurityMode = SecurityType.Transport
                    });
                    changed = true;
                }
            }

            // Example: settings holding only a non-secure basic endpoint on port 8080 end with
            // three entries, that endpoint plus web and XML web endpoints on 8080 with
            // SecurityMode None.
            if (changed)
            {
                // The whole array is replaced before SaveSettings runs, so the saved settings
                // include the appended endpoints.
                Settings.GetSettings().ControlInstanceEndpoints = endPoints.ToArray();
                Settings.SaveSettings();
            }
        }

        public int Ordinal
        {
            // Ordinals in these initializers range from -1000 (MoveOldLogFiles) to 20000 (the
            // portal and Getting Started steps).
            get { return 205; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]{InitializableHost.InstanceHost};
            }
        }

        public InitializablePhase Phase
        {
            get
            {
                return InitializablePhase.Pre;
            }
        }

        public string Name
        {
            get
            {
                return "Ensure Service Endpoints";
            }
        }

        public System.Version OnlyRunIfUpgradingFrom
        {
            get
            {
                return new System.Version(3,1,0,23365);
            }
        }
    }
}
