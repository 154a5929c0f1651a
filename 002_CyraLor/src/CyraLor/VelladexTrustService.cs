using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows;
using System.IO.Pipes;
using CyraLor.classes;
using Timer = System.Timers.Timer;
using NLog;
using NLog.Targets;


namespace CyraLor
{
    /// <summary>
    /// A Windows service wrapper. Starting it hosts the WCF endpoints, and stopping it does no
    /// extra work.
    /// </summary>
    public class VelladexTrustService : System.ServiceProcess.ServiceBase
    {
        public VelladexTrustService()
        {
            this.ServiceName = "VelladexTrustService";
            CanStop = true;
            CanPauseAndContinue = false;
            AutoLog = true;
        }

        static AutoResetEvent m_stopEvent = new AutoResetEvent(false);

        public void ServiceThread()
        {
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Start command is sent to the service by the Service Control Manager (SCM) or when the operating system starts (for a service that starts automatically). Specifies actions to take when the service starts.
        /// </summary>
        /// <param name="args">Data passed by the start command.</param>
        protected override void OnStart(string[] args)
        {
            WebService.InitializeWCFHosting();
        }

        /// <summary>
        /// When implemented in a derived class, executes when a Stop command is sent to the service by the Service Control Manager (SCM). Specifies actions to take when a service stops running.
        /// </summary>        
        protected override void OnStop()
        {
        }

        /// <summary>
        /// Hands control to the Service Control Manager through ServiceBase.Run. This call blocks,
        /// and it only works when the process was launched as a service.
        /// </summary>
        public static void ActivateService()
        {
            Run(new VelladexTrustService());
        }
    }

}
