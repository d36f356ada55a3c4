/*
 * Four toolbox controls follow one pattern: each builds its XAML layout, and its create button
 * sends a CREATE message through CRUMB_IPC with a part-type name and an empty third argument.
 */
using System.Windows;
using System.Windows.Controls;
namespace CRUMBWPF.Controls
{
	/// <summary>
	/// Interaction logic for BreadboardTool.xaml
	/// </summary>
	public partial class BreadboardTool : UserControl
	{
		public BreadboardTool()
		{
			// Builds the elements declared in the paired XAML, so it must run before any of them
			// are used.
			InitializeComponent();
		}

		private void CreateButton_Click(object sender, RoutedEventArgs e)
		{
			// The part-type string is the only value that differs among the four tools' messages.
			CRUMB_IPC.SendData(MessageCode.CREATE, "Breadboard", "");
		}
	}

	/// <summary>
	/// Interaction logic for PowerRailTool.xaml
	/// </summary>
	public partial class PowerRailTool : UserControl
	{
		public PowerRailTool()
		{
			InitializeComponent();
		}

		private void CreateButton_Click(object sender, RoutedEventArgs e)
		{
			CRUMB_IPC.SendData(MessageCode.CREATE, "PowerRail", "");
		}
	}

	/// <summary>
	/// Interaction logic for SlideSwitchTool.xaml
	/// </summary>
	public partial class SlideSwitchTool : UserControl
	{
		public SlideSwitchTool()
		{
			InitializeComponent();
		}

		private void CreateButton_Click(object sender, RoutedEventArgs e)
		{
			CRUMB_IPC.SendData(MessageCode.CREATE, "SlideSwitch", "");
		}
	}

	/// <summary>
	/// Interaction logic for TactSwitchTool.xaml
	/// </summary>
	public partial class TactSwitchTool : UserControl
	{
		public TactSwitchTool()
		{
			InitializeComponent();
		}

		private void CreateButton_Click(object sender, RoutedEventArgs e)
		{
			// The name is passed as a single word, "TactSwitch", just as the other tools pass
			// theirs.
			CRUMB_IPC.SendData(MessageCode.CREATE, "TactSwitch", "");
		}
	}
}
