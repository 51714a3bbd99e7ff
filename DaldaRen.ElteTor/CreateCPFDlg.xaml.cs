using System.Windows;
using DaldaRen.Tools;
using Microsoft.Win32;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Edits a set of inversion parameters and saves it as a .cpf file, the XML that
    /// SetComputeParamDlg reads back with Serializer.FromXMLFile. It starts from Params when set,
    /// else from the file FileName names, else from blank parameters; FileName is the file saved,
    /// and stays as it was when nothing is saved.
    /// </summary>
    public partial class CreateCPFDlg : Window
    {
        public CreateCPFDlg()
        {
            InitializeComponent();
            Loaded += CreateCPFDlg_Loaded;
        }

        public AlgrithmParams Params { get; set; }

        public string FileName { get; set; }

        void CreateCPFDlg_Loaded(object sender, RoutedEventArgs e)
        {
            if (Params != null)
                Params = Params.DeepClone();
            else if (FileName != null)
                Params = Serializer.FromXMLFile<AlgrithmParams>(FileName);
            else
                Params = new AlgrithmParams();
            DataContext = Params;
        }

        void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog() { Filter = "计算参数文件 (*.cpf)|*.cpf", FileName = FileName };
            if (dlg.ShowDialog(this) == true)
            {
                Serializer.ToXMLFile(Params, dlg.FileName);
                FileName = dlg.FileName;
                DialogResult = true;
            }
        }
    }
}
