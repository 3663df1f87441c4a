/*
 * Lets the user choose a new link ID for a publishing link and all its subscribers, checking each
 * candidate as it changes. Setting LinkId reruns CheckValidLinkId, which rebuilds ErrorsAndWarning
 * and sets CanApply. The window is its own DataContext, so bindings see these properties directly.
 * Apply writes the new ID to the publisher and every subscriber, then moves the reservation in the
 * shared ID pool from the old ID to the new one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.OfflineCyclicData.Windows
{
	public partial class ChangeLinkIdWindow : Window, INotifyPropertyChanged
	{
		// backing store
		private int _linkId;
		private bool _canApply;

		public CyclicLinkViewModel Publisher { get; private set; }
		public IEnumerable<CyclicLinkViewModel> Subscribers { get; private set; }

		public int LinkId
		{
			get { return _linkId; }
			set
			{
				if (_linkId == value)
					return;

				_linkId = value;
				CheckValidLinkId();
				OnPropertyChanged("LinkId");
			}
		}

		public bool CanApply
		{
			get { return _canApply; }
			private set
			{
				if (_canApply == value)
					return;

				_canApply = value;
				OnPropertyChanged("CanApply");
			}
		}

		public ObservableCollection<string> ErrorsAndWarning { get; private set; } = new ObservableCollection<string>();

		public ChangeLinkIdWindow(CyclicLinkViewModel publisher, IEnumerable<CyclicLinkViewModel> subscribers)
		{
			Publisher = publisher;
			Subscribers = subscribers;

			InitializeComponent();

			DataContext = this;
			// bind the view to this information
			InitialiseDialog();
		}

		private void InitialiseDialog()
		{
			// Sets the field directly and then validates and notifies explicitly, because the
			// setter returns early when the value is unchanged; with a publisher ID of 0 it would
			// match the default field and skip the check.
			_linkId = Publisher.LinkId;
			CheckValidLinkId();
			OnPropertyChanged("LinkId");
		}

		private void OnApplyClick(object sender, RoutedEventArgs e)
		{
			// Read before the publisher is changed, so the old ID can still be released from the
			// pool afterwards.
			int oldId = Publisher.LinkId;
			// if just hit apply without changing, do nothing
			if (LinkId != oldId)
			{
				// need to apply to WriteObject, which the below does
				Publisher.LinkId = LinkId;

				foreach (CyclicLinkViewModel subscriber in Subscribers)
				{
					subscriber.LinkId = LinkId;
				}
				// The old ID is released and the new one is then marked as used; subscribers
				// already carry the new ID at this point.
				CyclicSysInstances.LinkIdPool.ReleaseId(oldId);
				CyclicSysInstances.LinkIdPool.UseId(LinkId);

				DialogResult = true;
			}
			// Close runs in both cases; when the ID was not changed, DialogResult is never set, so
			// ShowDialog reports false.
			Close();
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}

		private void LinkNoSpinner_KeyUp(object sender, KeyEventArgs e)
		{
			// Acts only while the current value is invalid. If the text box holds a number that
			// differs from LinkId, focus is moved away and back so the typed value reaches LinkId
			// and is validated again. The caret is then placed at the end of the text.
			if (!CanApply)
			{
				if (sender is IntegerSpinnerControl integerSpinner)
				{
					if (integerSpinner.Template.FindName("PART_text1", integerSpinner) is TextBox textBox)
					{
						if (int.TryParse(textBox.Text, out int nontrivialNumber))
						{
							if (nontrivialNumber != LinkId)
							{
								integerSpinner.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
								integerSpinner.Focus();
								textBox.SelectionStart = textBox.Text.Length;
							}
						}
					}
				}
			}

		}

		#region Property changes

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region helpers

		private void CheckValidLinkId()
		{
			ErrorsAndWarning.Clear();
			// get all of the current resolved GN link ids. First get all of the link devices.
			List<ICyclicLink> allLinks = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices()
				.ToList()
				.SelectMany(device => device.GetLinks(), (device, link) => new { device, link })
				.Where(a => a.link.LinkDirection == LinkDirection.Publish && a.link.MetaObject.ObjectGuid != Publisher.MetaObject.ObjectGuid)
				.Select(a => a.link)
				.ToList();
			// check that the link id is valid. this is seperate to MoveToSectionCommand
			// as we expect only links to be given ids automatically in the GUI.
			bool canApply = true;
			// For example, ID 300 with any Easy Mode link fails here, and the duplicate check
			// below is skipped, so only one message is shown.
			if ( LinkId > 255 )
			{
				if (Publisher.IsEasyMode || Subscribers.Any(s => s.IsEasyMode))
				{
					ErrorsAndWarning.Add("A device in the configuration is an Easy Link device that can not support an ID greater than 255.");
					canApply = false;
				}
			}
			if ( canApply )
			{
				// check if the id already exists.
				if (allLinks.Any(l => l.LinkId == LinkId))
				{
					canApply = false;
					ErrorsAndWarning.Add(string.Format("Link ID {0} is already used. Please select a unique ID.", LinkId));
				}
			}
			CanApply = canApply;
		}

		#endregion
	}
}
