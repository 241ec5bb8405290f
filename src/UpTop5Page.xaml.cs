/*
 * Builds a pie chart of the processes with the most upload traffic. The constructor asks the
 * native library for a ranked list, passing false for its download flag, and parses it into
 * maxProcess. It then draws six slices and six name and percentage labels from that array. Parsing
 * must run before drawing because DrawPieUI reads only the array, and both need
 * InitializeComponent first for the named elements.
 */
using RtUICtrlLib;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using GARtTaskTransfer;

namespace Dragon
{
    /// <summary>
    /// Interaction logic for UpTop5Page.xaml
    /// </summary>
    public partial class UpTop5Page : UserControl
    {
        /// <summary>
        /// One parsed record: the executable's file name without its folder, and the size figure as
        /// the library wrote it.
        /// </summary>
        struct UpTop5Process
        {
            public string strProcessName;
            public long nSize;
        };
        /// <summary>
        /// Seven slots; DrawPieUI reads the six given by eTop5. A slot with no record keeps a null
        /// name and a zero size.
        /// </summary>
        private UpTop5Process[] maxProcess = new UpTop5Process[7];
        /// <summary>
        /// The StringBuilder goes out as a writable wide-character buffer whose capacity limits
        /// what the library can write back. GetTop5UpData does not check the bool result.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool API_CalTop5Down([MarshalAs(UnmanagedType.LPWStr)] StringBuilder strMaxProcess, bool IsDownload);

        private void GetTop5UpData()
        {
            // Gives 1024 characters of room for the whole ranked list.
            StringBuilder _strMaxProcess = new StringBuilder(1024);
            int j = 0;
            API_CalTop5Down(_strMaxProcess, false);

            // Records are split on ';' and fields on ','. For C:\a\x.exe,500;C:\b\y.exe,200, slot
            // 0 becomes x.exe with 500 and slot 1 becomes y.exe with 200.
            foreach (string record in _strMaxProcess.ToString().Split(';'))
            {
                string[] fields = record.Split(',');
                int i = 0;
                foreach (string field in fields)
                {
                    switch (i)
                    {
                        case 0:
                            // Only the part after the last backslash is kept; a field with no
                            // backslash is kept whole.
                            string[] pathParts = field.Split('\\');
                            maxProcess[j].strProcessName = pathParts[pathParts.Length - 1];
                            break;
                        case 1:
                            // A zero first size becomes 1, which keeps the total above zero when
                            // every size is zero, so the first slice then shows 100 percent.
                            if (j == 0 && Convert.ToInt64(field) == 0)
                                maxProcess[j].nSize = 1;
                            else
                                maxProcess[j].nSize = Convert.ToInt64(field);
                            // The slot advances only after a size field, so a record with a name
                            // but no size has its name overwritten by the next record. A
                            // non-numeric size throws FormatException out of the constructor.
                            j++;
                            break;
                    }
                    i++;
                }
            }
        }

        private void DrawPieUI()
        {
            // Slice order and colors follow the eTop5 indexes, from first through others.
            ObservableCollection<PieSegment> upPieSegments = new ObservableCollection<PieSegment>();

            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 65, 217, 134),
                Value = maxProcess[(int)eTop5.FIRST].nSize,
                Name = maxProcess[(int)eTop5.FIRST].strProcessName
            });

            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 54, 179, 179),
                Value = maxProcess[(int)eTop5.SECOND].nSize,
                Name = maxProcess[(int)eTop5.SECOND].strProcessName
            });
            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 51, 142, 161),
                Value = maxProcess[(int)eTop5.THIRD].nSize,
                Name = maxProcess[(int)eTop5.THIRD].strProcessName
            });
            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 42, 116, 153),
                Value = maxProcess[(int)eTop5.FOURTH].nSize,
                Name = maxProcess[(int)eTop5.FOURTH].strProcessName
            });
            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 40, 99, 158),
                Value = maxProcess[(int)eTop5.FIFTH].nSize,
                Name = maxProcess[(int)eTop5.FIFTH].strProcessName
            });
            upPieSegments.Add(new PieSegment
            {
                Color = Color.FromArgb(255, 79, 76, 168),
                Value = maxProcess[(int)eTop5.OTHERS].nSize,
                Name = maxProcess[(int)eTop5.OTHERS].strProcessName
            });
            pieUp.Data = upPieSegments;

            // Sum of the six sizes as a double, so each rate below is a floating-point division.
            double dbUpTotal = maxProcess[(int)eTop5.FIRST].nSize 
                             + maxProcess[(int)eTop5.SECOND].nSize 
                             + maxProcess[(int)eTop5.THIRD].nSize 
                             + maxProcess[(int)eTop5.FOURTH].nSize 
                             + maxProcess[(int)eTop5.FIFTH].nSize 
                             + maxProcess[(int)eTop5.OTHERS].nSize;

            txtUpFirst.Text = maxProcess[(int)eTop5.FIRST].strProcessName;
            // The ?. operator yields null for a null name, and the comparison is then false, so
            // that slot keeps its default font size. Names over 12 characters drop to size 12.
            if (maxProcess[(int)eTop5.FIRST].strProcessName?.Length > 12)
                txtUpFirst.FontSize = 12;
            // P0 multiplies by 100 and rounds to a whole percent in the current culture, so 500 of
            // a 700 total shows about 71 percent. With no parsed records every size and the total
            // are 0, and each rate is NaN.
            txtUpFirstRate.Text = (maxProcess[(int)eTop5.FIRST].nSize / dbUpTotal).ToString("P0");
            txtUpSec.Text = maxProcess[(int)eTop5.SECOND].strProcessName;
            if (maxProcess[(int)eTop5.SECOND].strProcessName?.Length > 12)
                txtUpSec.FontSize = 12;
            txtUpSecRate.Text = (maxProcess[(int)eTop5.SECOND].nSize / dbUpTotal).ToString("P0");
            txtUpThird.Text = maxProcess[(int)eTop5.THIRD].strProcessName;
            if (maxProcess[(int)eTop5.THIRD].strProcessName?.Length > 12)
                txtUpThird.FontSize = 12;
            txtUpThirdRate.Text = (maxProcess[(int)eTop5.THIRD].nSize / dbUpTotal).ToString("P0");
            txtUpFourth.Text = maxProcess[(int)eTop5.FOURTH].strProcessName;
            if (maxProcess[(int)eTop5.FOURTH].strProcessName?.Length > 12)
                txtUpFourth.FontSize = 12;
            txtUpFourthRate.Text = (maxProcess[(int)eTop5.FOURTH].nSize / dbUpTotal).ToString("P0");
            txtUpFifth.Text = maxProcess[(int)eTop5.FIFTH].strProcessName;
            if (maxProcess[(int)eTop5.FIFTH].strProcessName?.Length > 12)
                txtUpFifth.FontSize = 12;
            txtUpFifthRate.Text = (maxProcess[(int)eTop5.FIFTH].nSize / dbUpTotal).ToString("P0");
            txtUpOthers.Text = maxProcess[(int)eTop5.OTHERS].strProcessName;
            if (maxProcess[(int)eTop5.OTHERS].strProcessName?.Length > 12)
                txtUpOthers.FontSize = 12;
            txtUpOthersRate.Text = (maxProcess[(int)eTop5.OTHERS].nSize / dbUpTotal).ToString("P0");
            // The shadow element is hidden once the chart has its data.
            PieChartShadow.Opacity = 0;
        }

        public UpTop5Page()
        {
            InitializeComponent();
            GetTop5UpData();
            DrawPieUI();
        }
    }
}
