/*
 * Lists, adds and removes the user-defined process names kept in SystemInfo's ListAllProcess. Each
 * add or remove changes that list, tells ListNetworkProcess whether the name is now user-defined,
 * asks it to apply the user-selected mode again, and then rebuilds the ListBox from the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Dragon
{
    /// <summary>
    /// The user-defined processes, in SettingPage's user-defined panel. Each change also reaches
    /// the listed process and applies the mode again.
    /// </summary>
    public partial class UsrDefPage : UserControl
    {
        private SystemInfo systemInfo;
        private ListNetworkProcess listNetworkProcess;

        public UsrDefPage(SystemInfo _systemInfo, ListNetworkProcess _listNetworkProcess)
        {
            // InitializeComponent must run first, because RefreshUsrDefList uses lbUsrDefList and
            // txtEmptyHint.
            InitializeComponent();
            systemInfo = _systemInfo;
            listNetworkProcess = _listNetworkProcess;
            RefreshUsrDefList();
        }

        private void RefreshUsrDefList()
        {
            // A new List each time makes the ItemsSource assignment a changed value, so the
            // ListBox shows the current names; a plain List sends no change notices of its own.
            lbUsrDefList.ItemsSource = new List<String>(systemInfo.GetListAllProcess().GetUsrDefList());
            txtEmptyHint.Visibility = systemInfo.IsUsrDefListEmpty() ? Visibility.Visible : Visibility.Collapsed;
        }

        private void bnAdd_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Programs (*.exe)|*.exe";
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            // Only the file name is kept and the folder is dropped, since the lists hold bare
            // names such as game.exe.
            string strFileName = Path.GetFileName(openFileDialog.FileName);
            if (systemInfo.GetListAllProcess().AddUsrDefProcess(strFileName))
            {
                // The name is marked before UserSelectModeChanged runs, and bnRemove_Click undoes
                // it with the same two calls, passing false.
                listNetworkProcess.isUsrDefProcessExistNetworkList(strFileName, true);
                listNetworkProcess.UserSelectModeChanged();
                RefreshUsrDefList();
            }
            else
            {
                MessageBox.Show(strFileName + " is in the list already.");
            }
        }

        private void bnRemove_Click(object sender, RoutedEventArgs e)
        {
            string strFileName = lbUsrDefList.SelectedItem as string;
            // SelectedItem is null when no row is selected, and then nothing changes.
            if (strFileName == null)
            {
                return;
            }

            systemInfo.GetListAllProcess().RemoveUsrDefProcess(strFileName);
            listNetworkProcess.isUsrDefProcessExistNetworkList(strFileName, false);
            listNetworkProcess.UserSelectModeChanged();
            RefreshUsrDefList();
        }
    }
}
