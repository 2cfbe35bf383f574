/*
 * Runs the process as a Windows service hosting one ServiceHost, writing any construction or run
 * failure to debug output before rethrowing it.
 */
using System;
using System.ServiceProcess;
using System.Diagnostics;

namespace RenroNix
{
	public static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[System.LoaderOptimizationAttribute(System.LoaderOptimization.MultiDomain)]
		public static void Main()
		{
			ServiceBase[] ServicesToRun;
			try
			{
				ServicesToRun = new ServiceBase[] 
				{ 
					new ServiceHost() 
				};
			}
			catch (Exception e)
			{

				Debug.WriteLine(e.ToString());
				// Rethrowing lets the exception still end the process.
				throw;

			}

			try
			{

				ServiceBase.Run(ServicesToRun);

			}
			catch (Exception e)
			{
				Debug.WriteLine(e.ToString());
				throw;
			}
			
		}
		
	}
}
