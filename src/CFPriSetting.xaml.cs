/*
 * Builds a WPF panel where the user ranks up to four network adapters across six priority
 * radio-button groups, and writes that ranking to a native bandwidth library. During construction,
 * the adapter count from the native side sets AdapterCount. That setter fetches the
 * column-to-adapter mapping, marks wireless columns, and enables only the columns whose adapter
 * reports a link. Default selections are then laid out, and the bindings the native side already
 * holds replace them. RButtonAdapterBinding translates between a radio column and a native adapter
 * index, in one direction when reading priorities and in the other when applying them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RtUICtrlLib;
using System.Runtime.InteropServices;

namespace Dragon
{
    public partial class CFPriSetting : UserControl
    {
        /// <summary>
        /// Priority indices passed as nPriorityIdx to the native get and set calls; this control
        /// reads and writes LOWESTPRIORITY through FIFTHPRIORITY, one per radio group.
        /// </summary>
        public enum ENUMPRIORITY : int { LOWESTPRIORITY = 0, FIRSTPRIORITY, SECONDPRIORITY, THIRDPRIORITY, FOURTHPRIORITY, FIFTHPRIORITY, SIXTHPRIORITY, SEVENTHPRIORITY, UNDEFINE = 8 };

        /******************************/
        /* Dll interface              */
        /******************************/
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_GetNetAdapterCount(ref int _nCount);
        /// <summary>
        /// Both adapter queries return true when the query itself succeeded and hand back the
        /// answer through the ref argument; the return is marshalled as a one-byte bool.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_GetSpeciAdapIsLink(int AdpIndex, ref bool isLink);
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool API_GetSpeciAdapType(int AdpIndex, ref int adapterType);
        /// <summary>
        /// Binds one priority index to one native adapter index; SetCRPriorityBindAdapter calls it
        /// at most once per radio group.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_SetCRPriorityBindAdapter(int nPriorityIdx, int nAdapterIdx);  //nPriorityIdx: 0 -> 6,     nAdapIdx: 0 -> max no. of adapter
        /// <summary>
        /// Returns the native adapter index currently bound to a priority; ReverseAdapter2RButton
        /// turns it back into a radio column.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int API_GetCRPriorityBindAdapter(int nPriorityIdx);
        /// <summary>
        /// Takes the array length and the column-to-adapter array; the setter passes
        /// RButtonAdapterBinding pre-filled with UNDEFINED and then reads adapter indices from it.
        /// </summary>
        [DllImport("RtBWCtrlMid.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void API_DllMapping2EnableAdapter(int nMaxSize, int[] MappingArray);
        /// <summary>
        /// Imported from RtBWCtrl.dll rather than RtBWCtrlMid.dll; the Apply handler calls it
        /// before writing new bindings.
        /// </summary>
        [DllImport("RtBWCtrl.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DllClearCRPriorityMapping(); 

        /// <summary>
        /// Number of adapter columns the panel shows; sizes both per-column arrays and is the
        /// length handed to the native mapping call.
        /// </summary>
        private const int MAXADAPTER = 4;

        //-------------------------------------------------------------------------------------------------------
        private RtRadioButton.RBSelection[] AdapterIsLink = new RtRadioButton.RBSelection[MAXADAPTER];
        /// <summary>
        /// Native adapter index per radio column, with UNDEFINED marking a column that has no
        /// adapter; ReverseAdapter2RButton reads it column-to-adapter in reverse,
        /// SetCRPriorityBindAdapter forward.
        /// </summary>
        private int[] RButtonAdapterBinding = new int[MAXADAPTER];

        /// <summary>
        /// Sentinel for an empty column slot, distinct from the RBSelection and RBQuantity UNDEFINE
        /// members; it is compared against raw adapter indices.
        /// </summary>
        private const int UNDEFINED = 255;
        /// <summary>
        /// Stays UNDEFINE when the native side reports zero adapters, because InitCFPriSetting then
        /// never calls the setter.
        /// </summary>
        private RtRadioButton.RBQuantity _nAdapterCount = RtRadioButton.RBQuantity.UNDEFINE; 
        /// <summary>
        /// Number of linked columns found by the AdapterCount setter; the first _nLinkCount entries
        /// of AdapterIsLink hold those columns in ascending order, the rest stay UNDEFINE.
        /// </summary>
        private int _nLinkCount;
        SystemInfo systemInfo;
        
        /// <summary>
        /// Setting the count rebuilds all per-column state from the native side and enables or
        /// disables each scanned column in every priority group; fewer than two linked columns
        /// disables the whole control.
        /// </summary>
        public RtRadioButton.RBQuantity AdapterCount
        {
            get
            {
                return _nAdapterCount;
            }
            set
            {
                _nAdapterCount = value;

                // Initialize active connect type
                for (int i = 0; i < AdapterIsLink.Length; ++i) AdapterIsLink[i] = RtRadioButton.RBSelection.UNDEFINE;
                // Every slot is reset to UNDEFINED before the native call, so any slot the call
                // leaves alone is skipped by the loop below.
                for (int i = 0; i < MAXADAPTER; ++i) RButtonAdapterBinding[i] = UNDEFINED;
                API_DllMapping2EnableAdapter(MAXADAPTER, RButtonAdapterBinding);

                // All six groups get the same column count before individual columns are enabled
                // or disabled.
                RBPriority6.rtRBQuantity = _nAdapterCount;
                RBPriority5.rtRBQuantity = _nAdapterCount;
                RBPriority4.rtRBQuantity = _nAdapterCount;
                RBPriority3.rtRBQuantity = _nAdapterCount;
                RBPriority2.rtRBQuantity = _nAdapterCount;
                RBPriority1.rtRBQuantity = _nAdapterCount;

                // Counting restarts at zero because AdapterIsLink is rebuilt from its first entry
                // on every set.
                _nLinkCount = 0;
                // Determin which radiobutton and image controled 
                for (int i = 0; i < (int)_nAdapterCount; ++i)
                {
                    // Example: if the loop covers three columns with slots {1, 0, UNDEFINED},
                    // adapters 1 and 0 are queried for columns 0 and 1, and column 2 is skipped
                    // without enabling or disabling anything.
                    int chosenAdapter = RButtonAdapterBinding[i];

                    if (chosenAdapter != UNDEFINED)
                    {
                        ChangeWifiImage(chosenAdapter, i);

                        bool isLink = false;
                        // A failed link query is handled like an unlinked adapter: the column is
                        // disabled in every group and not counted.
                        if (API_GetSpeciAdapIsLink(chosenAdapter, ref isLink))
                        {
                            if (isLink)
                            {
                                // Links are recorded in column order, so AdapterIsLink[0] is the
                                // lowest linked column; InitCFPriSelection relies on this order
                                // for its defaults.
                                AdapterIsLink[_nLinkCount] = (RtRadioButton.RBSelection)i;  // give the priority
                                ++_nLinkCount;

                                RBPriority6.EnableSelection((RtRadioButton.RBSelection)i, true);
                                RBPriority5.EnableSelection((RtRadioButton.RBSelection)i, true);
                                RBPriority4.EnableSelection((RtRadioButton.RBSelection)i, true);
                                RBPriority3.EnableSelection((RtRadioButton.RBSelection)i, true);
                                RBPriority2.EnableSelection((RtRadioButton.RBSelection)i, true);
                                RBPriority1.EnableSelection((RtRadioButton.RBSelection)i, true);
                            }
                            else
                            {
                                RBPriority6.EnableSelection((RtRadioButton.RBSelection)i, false);
                                RBPriority5.EnableSelection((RtRadioButton.RBSelection)i, false);
                                RBPriority4.EnableSelection((RtRadioButton.RBSelection)i, false);
                                RBPriority3.EnableSelection((RtRadioButton.RBSelection)i, false);
                                RBPriority2.EnableSelection((RtRadioButton.RBSelection)i, false);
                                RBPriority1.EnableSelection((RtRadioButton.RBSelection)i, false);
                            }                            
                        }
                        else
                        {
                            RBPriority6.EnableSelection((RtRadioButton.RBSelection)i, false);
                            RBPriority5.EnableSelection((RtRadioButton.RBSelection)i, false);
                            RBPriority4.EnableSelection((RtRadioButton.RBSelection)i, false);
                            RBPriority3.EnableSelection((RtRadioButton.RBSelection)i, false);
                            RBPriority2.EnableSelection((RtRadioButton.RBSelection)i, false);
                            RBPriority1.EnableSelection((RtRadioButton.RBSelection)i, false);
                        }
                    }
                }
                // With zero adapters this is never reached, since the setter is not called; when
                // set from the constructor, the message box appears during construction.
                if (_nLinkCount < 2)
                {
                    this.IsEnabled = false;
                    MessageBox.Show("There is no two or more than two network was linked, so disable this feature");
                }
                
            }
        }

        /// <summary>
        /// Only wireless and dual-band types change the image and line colour of column nColumn.
        /// Other types, or a failed type query, keep the XAML defaults.
        /// </summary>
        private void ChangeWifiImage(int nAdpIndex, int nColumn)
        {
            int type = 0;
            // Appearance changes only when the type query succeeds; the adapter index goes to the
            // native query while the column picks which controls change.
            if (API_GetSpeciAdapType(nAdpIndex, ref type))
            {
                if (type == (int)SystemInfo.NICType.WIRELESS_LAN)
                {
                    var bc = new BrushConverter();
                    // nColumn is cast to RBSelection just as the setter casts its loop index, so
                    // the matching case picks the imgNic and lineNic pair; a value with no case
                    // changes nothing.
                    switch ((RtRadioButton.RBSelection)nColumn)
                    {
                        case RtRadioButton.RBSelection.ONE:
                            imgNic1.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_1.png", UriKind.Relative));
                            lineNic1.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.TWO:
                            imgNic2.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_1.png", UriKind.Relative));
                            lineNic2.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.THREE:
                            imgNic3.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_1.png", UriKind.Relative));
                            lineNic3.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.FOUR:
                            imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_1.png", UriKind.Relative));
                            lineNic4.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                    }
                }
                else if (type == (int)SystemInfo.NICType.WIRELESS_LAN_DUAL_BAND)
                {
                    // Same column switch as the wireless branch, with the dual-band image and the
                    // same stroke colour.
                    var bc = new BrushConverter();
                    switch ((RtRadioButton.RBSelection)nColumn)
                    {
                        case RtRadioButton.RBSelection.ONE:
                            imgNic1.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_dbs1.png", UriKind.Relative));
                            lineNic1.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.TWO:
                            imgNic2.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_dbs1.png", UriKind.Relative));
                            lineNic2.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.THREE:
                            imgNic3.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_dbs1.png", UriKind.Relative));
                            lineNic3.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                        case RtRadioButton.RBSelection.FOUR:
                            imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_wifi_dbs1.png", UriKind.Relative));
                            lineNic4.Stroke = (Brush)bc.ConvertFrom("#FFB840D6");
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Spreads the linked columns from AdapterIsLink over the six groups, RBPriority6 first.
        /// Example with links in columns 0, 2, 3: groups 6 and 5 get column 0, 4 and 3 get column
        /// 2, 2 and 1 get column 3. The constructor then runs GetPriorityAdapterBinding, which
        /// assigns all six groups again.
        /// </summary>
        private void InitCFPriSelection()
        {
            RtRadioButton.RBSelection PriOne = AdapterIsLink[0];
            RtRadioButton.RBSelection PriTwo = AdapterIsLink[1];
            RtRadioButton.RBSelection PriThree = AdapterIsLink[2];
            RtRadioButton.RBSelection PriFour = AdapterIsLink[3];

            // _nLinkCount is read as an RBQuantity; any count without its own case, including
            // fewer than two links, takes the two-link layout, where PriTwo may still be UNDEFINE.
            switch ((RtRadioButton.RBQuantity)_nLinkCount)
            {
                case RtRadioButton.RBQuantity.TWO:
                    RBPriority6.rtRBSelection = PriOne;
                    RBPriority5.rtRBSelection = PriOne;
                    RBPriority4.rtRBSelection = PriOne;
                    RBPriority3.rtRBSelection = PriTwo;
                    RBPriority2.rtRBSelection = PriTwo;
                    RBPriority1.rtRBSelection = PriTwo;                   
                    break;
                case RtRadioButton.RBQuantity.THREE:
                    RBPriority6.rtRBSelection = PriOne;
                    RBPriority5.rtRBSelection = PriOne;
                    RBPriority4.rtRBSelection = PriTwo;
                    RBPriority3.rtRBSelection = PriTwo;
                    RBPriority2.rtRBSelection = PriThree;
                    RBPriority1.rtRBSelection = PriThree;                   
                    break;
                // With four links the first and second columns fill one group each, while the
                // third and fourth fill two each.
                case RtRadioButton.RBQuantity.FOUR:
                    RBPriority6.rtRBSelection = PriOne;
                    RBPriority5.rtRBSelection = PriTwo;
                    RBPriority4.rtRBSelection = PriThree;
                    RBPriority3.rtRBSelection = PriThree;
                    RBPriority2.rtRBSelection = PriFour;
                    RBPriority1.rtRBSelection = PriFour;                   
                    break;
                default:
                    RBPriority6.rtRBSelection = PriOne;
                    RBPriority5.rtRBSelection = PriOne;
                    RBPriority4.rtRBSelection = PriOne;
                    RBPriority3.rtRBSelection = PriTwo;
                    RBPriority2.rtRBSelection = PriTwo;
                    RBPriority1.rtRBSelection = PriTwo;                    
                    break;
            }
        }
        /// <summary>
        /// Turns the native adapter count into AdapterCount and greys the columns beyond it. Counts
        /// above four are capped at FOUR; zero leaves AdapterCount untouched, so the setter and its
        /// link checks never run.
        /// </summary>
        private void InitCFPriSetting()
        {
            int nTotalCount = 0;
            API_GetNetAdapterCount(ref nTotalCount);  // get which adapter and how many adapter plug in
            switch (nTotalCount)
            {
                case 0:
                    break;
                case 1:
                    AdapterCount = RtRadioButton.RBQuantity.ONE;
                    break;
                case 2:
                    AdapterCount = RtRadioButton.RBQuantity.TWO;
                    break;
                case 3:
                    AdapterCount = RtRadioButton.RBQuantity.THREE;
                    break;
                case 4:
                    AdapterCount = RtRadioButton.RBQuantity.FOUR;
                    break;
                default:
                    AdapterCount = RtRadioButton.RBQuantity.FOUR;
                    break;
            }

            var bc = new BrushConverter();
            // Runs after the setter, which touched only columns below the count, so greyed columns
            // never overlap those given a wifi image. The default branch covers UNDEFINE, the
            // zero-adapter case, and greys columns 2 to 4 but leaves column 1 as laid out in XAML.
            switch (_nAdapterCount)
            {
                case RtRadioButton.RBQuantity.ONE:
                    imgNic2.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    imgNic3.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));                    
                    lineNic2.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    lineNic3.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    lineNic4.Stroke = (Brush)bc.ConvertFrom("#4C4C4C"); break;
                case RtRadioButton.RBQuantity.TWO:
                    imgNic3.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));                    
                    lineNic3.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    lineNic4.Stroke = (Brush)bc.ConvertFrom("#4C4C4C"); break;
                case RtRadioButton.RBQuantity.THREE:
                    imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));                    
                    lineNic4.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    break;
                case RtRadioButton.RBQuantity.FOUR:
                    break; // all enabled, nothing to do.
                default:
                    imgNic2.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    imgNic3.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    imgNic4.Source = new BitmapImage(new Uri(@"image/SP_CF_nic_none.png", UriKind.Relative));
                    lineNic2.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    lineNic3.Stroke = (Brush)bc.ConvertFrom("#4C4C4C");
                    lineNic4.Stroke = (Brush)bc.ConvertFrom("#4C4C4C"); break;
            }
        }
        /// <summary>
        /// Shows each binding the native side already holds as a radio column. Groups pair with
        /// priorities in reverse: RBPriority6 with FIRSTPRIORITY down to RBPriority2 with
        /// FIFTHPRIORITY, and RBPriority1 with LOWESTPRIORITY, index 0.
        /// </summary>
        private void GetPriorityAdapterBinding()
        {
            RBPriority1.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.LOWESTPRIORITY));
            RBPriority6.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.FIRSTPRIORITY));
            RBPriority5.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.SECONDPRIORITY));
            RBPriority4.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.THIRDPRIORITY));
            RBPriority3.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.FOURTHPRIORITY));
            RBPriority2.rtRBSelection = ReverseAdapter2RButton(API_GetCRPriorityBindAdapter((int)ENUMPRIORITY.FIFTHPRIORITY));
        }
        /// <summary>
        /// Inverts RButtonAdapterBinding by linear search over the scanned columns, keeping the
        /// last match, or returns UNDEFINE with none. Example: slots {2, 0} and nAdapter 0 give
        /// column 1 cast to RBSelection. A native result of 255 matches any scanned slot still
        /// holding UNDEFINED.
        /// </summary>
        private RtRadioButton.RBSelection ReverseAdapter2RButton(int nAdapter)
        {
            RtRadioButton.RBSelection rbSelect = RtRadioButton.RBSelection.UNDEFINE;
            for (int i = 0; i < (int)_nAdapterCount; ++i)
            {
                if (RButtonAdapterBinding[i] == nAdapter)
                    rbSelect = (RtRadioButton.RBSelection)i;
            }

            return rbSelect;
        }
       
        /// <summary>
        /// InitializeComponent must come first because every step uses the named controls. The
        /// count step fills RButtonAdapterBinding and AdapterIsLink, the defaults read
        /// AdapterIsLink, and the stored bindings read RButtonAdapterBinding and replace the
        /// defaults.
        /// </summary>
        public CFPriSetting(SystemInfo _systemInfo)
        {
            InitializeComponent();
            systemInfo = _systemInfo; 

            InitCFPriSetting();
            InitCFPriSelection();
            GetPriorityAdapterBinding();
        }
        
        /// <summary>
        /// Uses the same group-to-priority pairing as GetPriorityAdapterBinding, so bindings read
        /// at construction and applied unchanged write back the same adapters.
        /// </summary>
        private void SetCRPriorityBindAdapter()
        {
            int nAdapter = UNDEFINED;
            // The button selection is used directly as the slot index into RButtonAdapterBinding,
            // which is the reverse of ReverseAdapter2RButton. UNDEFINE has no slot and is taken as
            // UNDEFINED.
            nAdapter = RBPriority6.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority6.rtRBSelection] : UNDEFINED;
            // A selection that maps to an empty slot makes no native call for that priority.
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.FIRSTPRIORITY, nAdapter);
            nAdapter = RBPriority5.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority5.rtRBSelection] : UNDEFINED;
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.SECONDPRIORITY, nAdapter);
            nAdapter = RBPriority4.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority4.rtRBSelection] : UNDEFINED;
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.THIRDPRIORITY, nAdapter);
            nAdapter = RBPriority3.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority3.rtRBSelection] : UNDEFINED;
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.FOURTHPRIORITY, nAdapter);
            nAdapter = RBPriority2.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority2.rtRBSelection] : UNDEFINED;
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.FIFTHPRIORITY, nAdapter);
            nAdapter = RBPriority1.rtRBSelection != RtRadioButton.RBSelection.UNDEFINE ? RButtonAdapterBinding[(int)RBPriority1.rtRBSelection] : UNDEFINED;
            if (nAdapter != UNDEFINED)
                API_SetCRPriorityBindAdapter((int)ENUMPRIORITY.LOWESTPRIORITY, nAdapter);
        }
             
        // Apply button event
        private void bnApplyCF_Click(object sender, RoutedEventArgs e)
        {
            // The native mapping is cleared before the new bindings are written. A priority whose
            // selection is UNDEFINE, or whose selected slot holds UNDEFINED, is skipped in
            // SetCRPriorityBindAdapter, so it stays unbound rather than keeping its old adapter.
            DllClearCRPriorityMapping();
            SetCRPriorityBindAdapter();
        }
    } 
}
