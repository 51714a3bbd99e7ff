/*
 * Window code for choosing how algorithm parameters are supplied: either defaults, or a custom
 * .cpf file that is picked, created or edited through other dialogs. State lives in dependency
 * properties that the XAML can bind to. UseDefaultParam drives the visual state of the layout
 * element through a property-changed callback, and both the radio button handlers and a routed
 * command write that property. Callers must set DefaultParams and Dignostic before the window
 * loads, because the Loaded handler reads them once to enable and show controls. Apply closes with
 * DialogResult true only in default mode or when CPFFileName is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using DaldaRen.Tools;
using System.Windows.Documents.Serialization;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// SetComputeParamDlg.xaml 的交互逻辑
    /// </summary>
    public partial class SetComputeParamDlg : Window
    {
        /// <summary>
        /// Defaults to true, so the window starts in default-parameter mode. The callback runs only
        /// when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty UseDefaultParamProperty =
            DependencyProperty.Register("UseDefaultParam", typeof(bool), typeof(SetComputeParamDlg),
          new FrameworkPropertyMetadata(true, OnUseDefaultParamPropertyChanged));

        /// <summary>
        /// Plain CLR property with no change notification. The Loaded handler reads it once, and
        /// btnCreateDefault passes it to CreateCPFDlg.
        /// </summary>
        public AlgrithmParams DefaultParams { get; set; }

        /// <summary>
        /// The first entry of each array matches the registered default of
        /// ExtinctionCoefficientMethod and ParticulateMatterMethod.
        /// </summary>
        private ExtMethod[] _avaliableExtMethods = { ExtMethod.FromExtCoeff, ExtMethod.FromBackCoeff };
        private PMMethod[] _avaliablePMMethod = { PMMethod.XiongMei, PMMethod.Tijm };

        /// <summary>
        /// Read only in the Loaded handler, where it decides whether cbSyncParams is shown.
        /// </summary>
        public bool Dignostic { get; set; }

        public SetComputeParamDlg()
        {
            InitializeComponent();

            // Each window gets its own command instance, because the property's registered default
            // is null. The binding routes execution to ChangeUseDefaultParamExecuted.
            UseDefaultParamChanged = new RoutedUICommand();
            CommandBindings.Add(new CommandBinding(UseDefaultParamChanged,
                new ExecutedRoutedEventHandler(ChangeUseDefaultParamExecuted)));

            Loaded += new RoutedEventHandler(SetComputeParamDlg_Loaded);
        }

        private void SetComputeParamDlg_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the initial visual state explicitly. Because UseDefaultParam starts at its
            // default of true, the property callback never fires for it, and without this call no
            // state would be applied for that value.
            OnUseDefaultParamChanged(this.UseDefaultParam);

            // Both controls are disabled when there are no default parameters to work from. The
            // state is not recomputed if DefaultParams changes after the window loads.
            if (DefaultParams == null)
            {
                btnCreateDefault.IsEnabled = false;
                cbSyncParams.IsEnabled = false;
            }
            else
            {
                btnCreateDefault.IsEnabled = true;
                cbSyncParams.IsEnabled = true;
            }

            // Collapsed removes the checkbox from the layout instead of just hiding it.
            if (Dignostic)
                cbSyncParams.Visibility = Visibility.Visible;
            else
                cbSyncParams.Visibility = Visibility.Collapsed;
        }

        public ExtMethod[] AvaliableExtMethods
        {
            get { return _avaliableExtMethods; }
        }

        public PMMethod[] AvaliablePMMethods
        {
            get { return _avaliablePMMethod; }
        }

        public bool UseDefaultParam
        {
            get { return (bool)GetValue(UseDefaultParamProperty); }
            set { SetValue(UseDefaultParamProperty, value); }
        }

        /// <summary>
        /// Static callback required by the property metadata; it forwards the new value to the
        /// instance method on the window whose property changed.
        /// </summary>
        private static void OnUseDefaultParamPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SetComputeParamDlg dlg = (SetComputeParamDlg)sender;

            dlg.OnUseDefaultParamChanged((bool)args.NewValue);
        }

        private void OnUseDefaultParamChanged(bool useDefaultParam)
        {
            // The named states are looked up on the layout element's visual state groups, and true
            // plays any defined transitions.
            if (useDefaultParam)
                VisualStateManager.GoToElementState(layout, "UseDefaultParamState", true);
            else
                VisualStateManager.GoToElementState(layout, "UseCustomParamState", true);
        }

        public static readonly DependencyProperty UseDefaultParamChangedProperty =
                  DependencyProperty.Register("UseDefaultParamChanged",
                  typeof(RoutedUICommand), typeof(SetComputeParamDlg),
                  new FrameworkPropertyMetadata(null));

        public RoutedUICommand UseDefaultParamChanged
        {
            get { return (RoutedUICommand)GetValue(UseDefaultParamChangedProperty); }
            set { SetValue(UseDefaultParamChangedProperty, value); }
        }

        /// <summary>
        /// Reads the two radio buttons named in the window's XAML. If either is missing,
        /// UseDefaultParam is left unchanged.
        /// </summary>
        private void ChangeUseDefaultParamExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (enableDefaultParams != null && disableDefaultParams != null)
            {
                UseDefaultParam = enableDefaultParams.IsChecked.Value;
            }
        }

        /// <summary>
        /// Holds the chosen .cpf path, which is null until a file is picked or created. Apply
        /// refuses custom mode while it is null or empty.
        /// </summary>
        public static readonly DependencyProperty CPFFileNameProperty =
                   DependencyProperty.Register("CPFFileName",
                   typeof(string), typeof(SetComputeParamDlg),
                   new FrameworkPropertyMetadata(null));

        public string CPFFileName
        {
            get { return (string)GetValue(CPFFileNameProperty); }
            set { SetValue(CPFFileNameProperty, value); }
        }

        public static readonly DependencyProperty ExtinctionCoefficientMethodProperty =
                   DependencyProperty.Register("ExtinctionCoefficientMethod",
                   typeof(ExtMethod), typeof(SetComputeParamDlg),
                   new FrameworkPropertyMetadata(ExtMethod.FromExtCoeff));

        public ExtMethod ExtinctionCoefficientMethod
        {
            get { return (ExtMethod)GetValue(ExtinctionCoefficientMethodProperty); }
            set { SetValue(ExtinctionCoefficientMethodProperty, value); }
        }

        public static readonly DependencyProperty ParticulateMatterMethodProperty =
                   DependencyProperty.Register("ParticulateMatterMethod",
                   typeof(PMMethod), typeof(SetComputeParamDlg),
                   new FrameworkPropertyMetadata(PMMethod.XiongMei));

        public PMMethod ParticulateMatterMethod
        {
            get { return (PMMethod)GetValue(ParticulateMatterMethodProperty); }
            set { SetValue(ParticulateMatterMethodProperty, value); }
        }

        /// <summary>
        /// Set only by the checkbox handlers below; nothing in this window acts on it.
        /// </summary>
        public static readonly DependencyProperty SetDefaultExtMethodProperty =
                   DependencyProperty.Register("SetDefaultExtMethod",
                   typeof(bool), typeof(SetComputeParamDlg),
                   new PropertyMetadata(false));

        public bool SetDefaultExtMethod
        {
            get { return (bool)GetValue(SetDefaultExtMethodProperty); }
            set { SetValue(SetDefaultExtMethodProperty, value); }
        }

        public static readonly DependencyProperty SyncParamsProperty =
                   DependencyProperty.Register("SyncParams",
                   typeof(bool), typeof(SetComputeParamDlg), new PropertyMetadata(false));

        public bool SyncParams
        {
            get { return (bool)GetValue(SyncParamsProperty); }
            set { SetValue(SyncParamsProperty, value); }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Example: in custom mode with CPFFileName null, a prompt is shown and the window
            // stays open. Default mode closes even if no file was chosen.
            if (!UseDefaultParam && string.IsNullOrEmpty(CPFFileName))
            {
                MessageBox.Show("请选择反演参数文件。");
            }
            else
            {
                DialogResult = true;
                Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnSelectFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            // CheckFileExists makes the dialog reject paths that do not exist.
            dlg.CheckFileExists = true;
            dlg.DefaultExt = "cpf";
            dlg.Filter = "反演参数配置文件|*.cpf";

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    // Deserializing acts as a format check: any exception lands in the catch
                    // below, which shows a message and returns, leaving CPFFileName unchanged.
                    AlgrithmParams param = Serializer.FromXMLFile<AlgrithmParams>(dlg.FileName);
                }
                catch
                {
                    MessageBox.Show(string.Format("文件格式不正确，请检查\n{0}", dlg.FileName),
                    "选取反演参数配置文件",
                    MessageBoxButton.OK);

                    return;
                }

                // Reached only after the file has parsed, so a file that fails to parse never
                // replaces the current selection.
                CPFFileName = dlg.FileName;
            }
        }

        private void btnCreateBlank_Click(object sender, RoutedEventArgs e)
        {
            CreateCPFDlg dlg = new CreateCPFDlg();
            dlg.Owner = this;
            dlg.ShowDialog();

            // The current path is kept when CreateCPFDlg reports no file name.
            if (dlg.FileName != null)
                CPFFileName = dlg.FileName;
        }

        private void btnCreateDefault_Click(object sender, RoutedEventArgs e)
        {
            CreateCPFDlg dlg = new CreateCPFDlg();

            // Seeds the new file from DefaultParams. This button is enabled only when
            // DefaultParams was non-null at load.
            dlg.Params = DefaultParams;
            dlg.Owner = this;
            dlg.ShowDialog();

            if (dlg.FileName != null)
                CPFFileName = dlg.FileName;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            CreateCPFDlg dlg = new CreateCPFDlg();
            dlg.FileName = CPFFileName;
            dlg.Owner = this;
            dlg.ShowDialog();

            // Unlike the create handlers, this copies the result without a null check, so
            // CPFFileName takes whatever FileName holds after the editor closes.
            CPFFileName = dlg.FileName;
        }

        private void enableDefaultParams_Click(object sender, RoutedEventArgs e)
        {
            // Both radio handlers read enableDefaultParams, so UseDefaultParam follows that
            // button's checked state whichever button was clicked. The property callback then
            // switches the visual state.
            this.UseDefaultParam = enableDefaultParams.IsChecked.Value;
        }

        private void disableDefaultParams_Click(object sender, RoutedEventArgs e)
        {
            this.UseDefaultParam = enableDefaultParams.IsChecked.Value;
        }

        private void cbSetDefaultExtMethod_Checked(object sender, RoutedEventArgs e)
        {
            // Each Checked/Unchecked pair keeps its dependency property in step with its checkbox.
            SetDefaultExtMethod = true;
        }

        private void cbSetDefaultExtMethod_Unchecked(object sender, RoutedEventArgs e)
        {
            SetDefaultExtMethod = false;
        }

        private void cbSyncParams_Checked(object sender, RoutedEventArgs e)
        {
            SyncParams = true;
        }

        private void cbSyncParams_Unchecked(object sender, RoutedEventArgs e)
        {
            SyncParams = false;
        }

    }
}
