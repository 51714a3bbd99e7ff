/*
 * Wraps Windows service management: reading a service's registered executable path, finding it by
 * name, installing or removing it from its assembly, and starting, stopping and reading its
 * status. Install and uninstall take the path of the service's assembly, while the other methods
 * take the service name. Five of the seven methods turn any exception into a false or Stopped
 * result, so the caller learns only that a step failed, not why.
 */
using System.Configuration.Install;
using System.Collections;
using System.ServiceProcess;

using System;
using System.Collections.Generic;

using Microsoft.Win32;

using System.IO;
using System.Management;

namespace DaldaRen.Tools
{
    public class WinServiceHelper
    {
        #region [检查服务路径]
        /// <summary>
        /// 检查服务路径
        /// </summary>
        /// <param name="serviceName"></param>
        public static string CheckServicePath(string serviceName)
        {
            string path = string.Empty;
            // ImagePath comes back as stored in the registry, so any quotes or command-line
            // arguments in it are kept.
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\" + serviceName))
                path = rk.GetValue("ImagePath").ToString();

            return path;
        }
        #endregion

        #region [检查服务]
        /// <summary>
        /// 检查服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static bool IsServiceExisted(string serviceName)
        {
            bool isExisted = false;
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                // Both names are lowered, so matching ignores case; the loop stops at the first
                // match.
                if (sc.ServiceName.ToLower() == serviceName.ToLower())
                {
                    isExisted = true;
                    break;
                }
            }
            return isExisted;
        }
        #endregion

        #region [卸载服务]
        /// <summary>
        /// 卸载服务
        /// </summary>
        public static bool UnInstallService(string serviceFilePath)
        {
            try
            {
                using (AssemblyInstaller Installer = new AssemblyInstaller())
                {
                    Installer.UseNewContext = true;
                    Installer.Path = serviceFilePath;
                    // Uninstall gets null as its state dictionary; any exception it raises is
                    // swallowed and reported as false.
                    Installer.Uninstall(null);
                    return true;
                }
            }
            catch
            { }
            return false;
        }
        #endregion

        #region [安装服务]
        /// <summary>
        /// 安装服务
        /// </summary>
        public static bool InstallService(string serviceFilePath)
        {
            try
            {
                using (System.Configuration.Install.AssemblyInstaller Installer = new System.Configuration.Install.AssemblyInstaller())
                {
                    Installer.UseNewContext = true;
                    Installer.Path = serviceFilePath;
                    IDictionary savedState = new Hashtable();
                    // Install fills savedState and Commit must receive that same dictionary, which
                    // is why one Hashtable is shared by both calls; a failure in either returns
                    // false.
                    Installer.Install(savedState);
                    Installer.Commit(savedState);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region [开启服务]
        /// <summary>
        /// 开启服务
        /// </summary>
        public static bool StartService(string serviceName)
        {
            try
            {
                using (ServiceController control = new ServiceController(serviceName))
                {
                    // Start is sent only from Stopped; a service that is running or pending is
                    // left alone and still reported as true, and Start returns without waiting for
                    // Running.
                    if (control.Status == ServiceControllerStatus.Stopped)
                        control.Start();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region [停止服务]
        /// <summary>
        /// 停止服务
        /// </summary>
        public static bool StopService(string serviceName)
        {
            try
            {
                using (ServiceController control = new ServiceController(serviceName))
                {
                    // Stop is sent only when the service is Running, and the method does not wait
                    // for it to stop.
                    if (control.Status == ServiceControllerStatus.Running)
                        control.Stop();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
        #endregion

        #region [检查服务状态]
        /// <summary>
        /// 检查服务状态
        /// </summary>
        public static ServiceControllerStatus CheckServiceStatus(string serviceName)
        {
            // Stopped is also returned when the status cannot be read, for example when no service
            // has this name, so a missing service looks the same as a stopped one.
            ServiceControllerStatus status = ServiceControllerStatus.Stopped;
            try
            {
                using (ServiceController control = new ServiceController(serviceName))
                {
                    status = control.Status;
                }
            }
            catch
            {
                return status;
            }

            return status;
        }
        #endregion
    }
}
