/*
 * Starts the WPF application on an STA thread, with MainWindow as its main window.
 */
using System;
using System.Windows;
using Fork.UI;

namespace Fork
{
	public class App : Application
	{
		[STAThread]
		public static void Main() => new App().Run(new MainWindow());
	}
}
