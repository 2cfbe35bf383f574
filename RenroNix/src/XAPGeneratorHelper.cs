/*
 * Repackages the web host's welnotec.xap after module installation changes. It copies the
 * production package to a temp file beside it and unzips the package into a %TEMP%\XAP folder. It
 * then adds module Silverlight DLLs, dynamic known-type files and a theme.xml built from the
 * default theme. It writes welnotec.manifest describing the theme and known types and rebuilds the
 * AppManifest.xaml part list from the DLLs present. Finally it zips the folder into the temp file,
 * copies that over the production package, and removes both the folder and the temp file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml.Linq;
using System.Xml.Serialization;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;
using TorveNor.Utilities.Service;
using Microsoft.Win32;

namespace RenroNix
{
    /// <summary>
    /// Rebuilds welnotec.xap in place. Each stage logs its own failures, and the early returns
    /// leave the production file as it was.
    /// </summary>
    public static class XAPGeneratorHelper
    {
        public static void GenerateXAP()
        {
            // don't update if not necessary
            // this should catch the case when 
            //   a. a module is uninstalled and we need to update the kt's stored in xap to remove the namespace for the type
            //   b. a new module is installed and we need to update the kt's stored in xap to include that namespace for the types
            if (!ServiceModuleInstallation.HasAnyChanges)
                return;

            // Reused as the go/no-go flag after each preparatory stage; any stage that leaves it
            // false ends the method before the production file is touched.
            bool reCreateXap = false;

            FileInfo xapProductionFileInfo = null;
            string webHostPath = null;
            string webHostTempPath = null;
            try
            {
                // If locating the web host throws, webHostPath stays null, the production FileInfo
                // is never created, and the check below stops the run.
                webHostPath = WebHostLocator.GetWebHostLocalPath();
            }
            catch (Exception ex)
            {
                log.LogException(null, ex);
            }

            if (webHostPath != null)
            {
                try
                {
                    xapProductionFileInfo = new FileInfo(Path.Combine(webHostPath, @"SilverBin\welnotec.xap"));
                    webHostTempPath = Path.Combine(webHostPath, @"SilverBin\welnotec_temp.xap");
                    if (xapProductionFileInfo.Exists)
                    {
                        // The temp copy is made with overwrite, so a leftover temp file from an
                        // earlier run is replaced; this copy is also the file the final zip is
                        // written to.
                        xapProductionFileInfo.CopyTo(webHostTempPath, true);
                    }
                }
                catch (Exception ex)
                {
                    log.LogException(null, ex);
                }
            }
            // Continues only when a production FileInfo was built and the temp file exists, so a
            // missing production xap normally ends the run here.
            reCreateXap = (xapProductionFileInfo != null && File.Exists(webHostTempPath));

            if (!reCreateXap)
                return;

            string expandedXapPath = Path.Combine(Path.GetTempPath(), @"XAP");
            DirectoryInfo expandedXap = null;
            try
            {
                // Always the same fixed folder under the user's temp path; the rest of the method
                // works on this expanded copy rather than on the production package.
                expandedXap = Directory.CreateDirectory(expandedXapPath);
            }
            catch (Exception ex)
            {
                log.LogException(null, ex);
            }
            reCreateXap = (expandedXap != null);

            if (!reCreateXap)
                return;

            try
            {
                // The production package, not the temp copy, is what gets expanded; an unzip
                // failure aborts before any content is changed.
                ZipUtilities.UnzipFile(xapProductionFileInfo, expandedXap);
            }
            catch (Exception ex)
            {
                log.LogException(null, ex);
                reCreateXap = false;
            }

            if (!reCreateXap)
                return;

            // copy all dll's stored in module xap folders
            DirectoryInfo moduleDirectory = null;
            try
            {
                // OpenSubKey returns null when the key is absent, and a missing value yields null,
                // so in either case moduleDirectory stays null and module DLLs are skipped; a
                // non-string value makes the cast throw and is logged.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Decisions\Service Host Manager");
                if (key != null)
                {
                    string hostDirectory = (string)key.GetValue("RENRONIX_DIRECTORY");
                    if (hostDirectory != null)
                    {
                        moduleDirectory = new DirectoryInfo(Path.Combine(hostDirectory, "Modules"));
                    } 
                }
            }
            catch (Exception ex)
            {
                log.LogException(null, ex);
            }

            if (moduleDirectory != null && moduleDirectory.Exists)
            {
                // Each module's SilverlightDlls folder is optional; modules without it are
                // skipped.
                foreach (DirectoryInfo module in moduleDirectory.GetDirectories())
                {
                    string xapForModule = Path.Combine(module.FullName, "SilverlightDlls");
                    if (Directory.Exists(xapForModule))
                    {
                        try
                        {
                            foreach (string xappath in Directory.GetFiles(xapForModule, "*.dll"))
                            {
                                // DLLs are flattened into the package root with overwrite, so a
                                // same-named DLL from a later module replaces an earlier one; a
                                // failure stops the rest of that module's files but not the other
                                // modules.
                                File.Copy(xappath, Path.Combine(expandedXap.FullName, Path.GetFileName(xappath)), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.LogException(null, ex);
                        }
                    }
                }
            }

            // copy over the dynamic type definitions
            List<FileInfoData> dynamicTypes = new List<FileInfoData>();
            // Path of the Control instance's DynamicKnownTypes.SL folder under the configured
            // instance base directory; when it does not exist the manifest gets an empty
            // DynamicTypes array.
            string dtDefinitionPath = Path.Combine(Settings.GetSettings().InstanceBaseDirectory, "Control", "DynamicKnownTypes.SL");
            if (Directory.Exists(dtDefinitionPath))
            {
                foreach (string dtpath in Directory.GetFiles(dtDefinitionPath))
                {
                    FileInfoData fd = new FileInfoData(dtpath);
                    try
                    {
                        File.Copy(fd.FullName, Path.Combine(expandedXap.FullName, fd.FileName), true);
                        // Only files that copied successfully are recorded, so the manifest lists
                        // exactly the known-type files placed in the package, with their name,
                        // extension, times and length.
                        dynamicTypes.Add(new FileInfoData()
                        {
                            FileName = fd.FileName,
                            FileExtension = fd.FileExtension,
                            CreationTime = fd.CreationTime,
                            LastWriteTime = fd.LastWriteTime,
                            Length = fd.Length
                        });
                    }
                    catch (Exception ex)
                    {
                        log.LogException(null, ex);
                    }
                }
            }            

            // copy the theme to the new xap
            ApplicationThemeInfo themeInfo = null;
            TorveNor.ServiceLayer.Services.Theme.Theme themeObj = null;
            ThemeData themeData = null;
            string themeName = null;

            SystemUserContext userContext = new SystemUserContext();

            try               
            {
                // The theme name comes from portal settings; if no theme data exists under that
                // name the lookup is retried with "Default" before giving up.
                themeName = PortalSettingsService.Instance.GetDefaultTheme();
                themeData = ThemeService.Instance.GetThemeDataByName(userContext, themeName);

                if (themeData == null)
                {
                    // try the "default" theme, if not found.
                    themeName = "Default";
                    themeData = ThemeService.Instance.GetThemeDataByName(userContext, themeName);
                }

                if (themeData != null)
                {
                    // The theme object is read from the portal's internal theme handler rather
                    // than from themeData; both are needed later to build the resource.
                    using (WebClient webClient = new WebClient())
                    {
                        using (Stream stream = OpenInternalThemeHandlerStream(webClient, Settings.GetSettings().PortalBaseUrl))
                        {
                            if (stream != null)
                            {
                                try
                                {
                                    // A deserialization failure propagates to the outer catch, is
                                    // logged as an error, and leaves themeObj null so the no-theme
                                    // warning path is taken.
                                    XmlSerializer serializer = new XmlSerializer(typeof(TorveNor.ServiceLayer.Services.Theme.Theme));
                                    themeObj = (TorveNor.ServiceLayer.Services.Theme.Theme)serializer.Deserialize(stream);
                                }
                                finally
                                {
                                    stream.Close();
                                }
                            }
                            else
                            {
                                log.LogWarn(null, "Cannot read theme from internal theme handler.");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.LogError(null, ex);
            }

            // The theme resource needs both the stored theme data and the deserialized theme
            // object; without either the package ships without theme.xml.
            if (themeData != null && themeObj != null)
            {
                try
                {                 
                    XElement xTheme = ThemeResourceBuilder.BuildThemeResource(themeObj, themeData, webHostPath);
                    if (xTheme != null)
                    {
                        // theme.xml is written into the expanded folder so it is zipped with the
                        // rest.
                        string tempFilePath = Path.Combine(expandedXap.FullName, "theme.xml");
                        using (StreamWriter sw = File.CreateText(tempFilePath))
                        {
                            sw.Write(xTheme.ToString());
                        }

                        // themeInfo is set only after theme.xml has been written, so the manifest
                        // references a theme file only when one is actually in the package.
                        themeInfo = new ApplicationThemeInfo()
                        {
                            FileName = "theme.xml",
                            Name = themeName,
                            Timestamp = themeData.Timestamp.ToString()                        
                        };
                    }
                }
                catch (Exception ex)
                {
                    log.LogError(null, ex);
                }
            }
            else
            {
                log.LogWarn(null, "Generated xap will not contain default theme. It will be loaded by the portal.");
            }

            // serialize out the manifest
            ApplicationManifestInfo manifest = new ApplicationManifestInfo()
            {
                Theme = themeInfo,
                DynamicTypes = dynamicTypes.ToArray()
            };

            // Serializes to memory first and then writes the bytes as welnotec.manifest in the
            // package root; Theme is null when no theme was added.
            XmlSerializer manifestSerializer = new XmlSerializer(manifest.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                manifestSerializer.Serialize(ms, manifest);
                File.WriteAllBytes(Path.Combine(expandedXap.FullName, "welnotec.manifest"), ms.ToArray());
            }

            SilverlightAppManifestFile silverlightAppManifest = null;
            string appManifestFile = Path.Combine(expandedXap.FullName, "AppManifest.xaml");
            if (File.Exists(appManifestFile))
            {
                silverlightAppManifest = new SilverlightAppManifestFile(appManifestFile);
            }

            if (silverlightAppManifest != null)
            {
                // The part list is cleared and rebuilt from the DLLs now in the package root,
                // which includes the module DLLs copied above; subfolders are not scanned. If
                // AppManifest.xaml is absent the package keeps no rebuilt list.
                silverlightAppManifest.ClearParts();
                foreach (FileInfo dllFile in expandedXap.GetFiles("*.dll"))
                {
                    silverlightAppManifest.AddAssemblyPartNode(Path.GetFileNameWithoutExtension(dllFile.Name), dllFile.Name);
                }
                silverlightAppManifest.WriteXml(appManifestFile);
            }

            bool xapCreated = false;
            try
            {
                // The zip goes to the temp path, and the production file is replaced only after
                // zipping succeeds, so a failed zip leaves production untouched.
                ZipUtilities.ZipDirectory(new FileInfo(webHostTempPath), expandedXap);
                xapCreated = true;
            }
            catch (Exception ex)
            {
                log.LogException(null, ex);
            }

            if (xapCreated)
            {
                try
                {
                    File.Copy(webHostTempPath, xapProductionFileInfo.FullName, true);
                }
                catch (Exception ex)
                {
                    log.LogException(null, ex);
                }
            }

            // Cleanup failures are ignored so they cannot mask the outcome of the rebuild.
            if (expandedXap != null)
            {
                try
                {
                    expandedXap.Delete(true);
                }
                catch { }
            }

            // The temp file is deleted whether or not it was copied to production.
            if (File.Exists(webHostTempPath))
            {
                try
                {
                    File.Delete(webHostTempPath);
                }
                catch { }
            }
        }

        static Stream OpenInternalThemeHandlerStream(WebClient webClient, string baseUrl)
        {
            Stream stream = null;
            Uri url = new Uri(string.Format("{0}/internalthemehandler.ashx", baseUrl));

            log.LogDebug(null, "Trying to get internal theme handler from: {0}", url);
            stream = OpenInternalThemeHandlerStream(webClient, url);

            if (stream == null)
            {
                url = new Uri(string.Format("http://localhost/{0}/internalthemehandler.ashx", WebHostLocator.GetWebHostVirtualDir()));
                log.LogDebug(null, "Trying to get internal theme handler from: {0}", url);
                stream = OpenInternalThemeHandlerStream(webClient, url);
            }

            return stream;
        }

        /// <summary>
        /// Only WebException is caught and turned into a null result; other exceptions reach the
        /// caller, where GenerateXAP's surrounding catch logs them.
        /// </summary>
        static Stream OpenInternalThemeHandlerStream(WebClient webClient, Uri address)
        {
            Stream stream = null;
            try
            {
                stream = webClient.OpenRead(address);
            }
            catch (WebException wex)
            {
                stream = null;
                log.LogException(null, wex);
            }

            return stream;
        }

        /// <summary>
        /// Shared by all methods of this class for their logging.
        /// </summary>
        static Log log = new Log("Server");
    }
}
