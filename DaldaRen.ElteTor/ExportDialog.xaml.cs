/*
 * Shows a window that lets the user pick which computed data types to export, an output format and
 * a destination, then runs the export on a BackgroundWorker while logging to a text box. The
 * caller sets Datas, DataLoader, Scan, LidarName and optionally SelectedAlgorithms and FileType
 * before the window loads, and Loaded builds the checkbox list and layout from them. The export
 * button reads the checked boxes back into SelectedAlgorithms, makes sure a folder or file is
 * chosen, copies the needed values into locals and hands them to one of three DataLoader export
 * methods. Progress and log lines come back to the UI thread through the worker's progress event
 * and Dispatcher.BeginInvoke, and the completion handler re-enables the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DaldaRen.Tools;
using PMTracer;
using Forms = System.Windows.Forms;

namespace DaldaRen.ElteTor {
    /// <summary>
    /// ExportDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ExportDialog : Window {

        /// <summary>
        /// Every declared Algrithm value, offered only when the data loader is in diagnostic mode.
        /// </summary>
        static Algrithm[] TotalAlgorithms = (Algrithm[])Enum.GetValues(typeof(Algrithm));

        /// <summary>
        /// The eleven types offered outside diagnostic mode when no Scan is set.
        /// </summary>
        static Algrithm[] NoneDignostic = new Algrithm[] {
            Algrithm.Geometry,
            Algrithm.MaxCodeNum,
            Algrithm.Reserved,
            Algrithm.FieldInfo,
            Algrithm.TestModeInfo,
            Algrithm.DistErrInfo,
            Algrithm.ExRawDataInfo,
            Algrithm.OutputMode,
            Algrithm.FreMode,
            Algrithm.Recieved,
            Algrithm.Trans
        };

        /// <summary>
        /// The eight types offered outside diagnostic mode when a Scan is set: NoneDignostic
        /// without FreMode, Recieved and Trans.
        /// </summary>
        static Algrithm[] NoneDignosticWithScan = new Algrithm[] {
            Algrithm.Geometry,
            Algrithm.MaxCodeNum,
            Algrithm.Reserved,
            Algrithm.FieldInfo,
            Algrithm.TestModeInfo,
            Algrithm.DistErrInfo,
            Algrithm.ExRawDataInfo,
            Algrithm.OutputMode
        };

        /// <summary>
        /// Export log kept for the dialog's lifetime. It is only touched inside dispatcher
        /// callbacks on the UI thread, and each update rewrites the whole output box from it, so
        /// lines from earlier exports stay visible.
        /// </summary>
        StringBuilder _sbLog = new StringBuilder();

        public ExportDialog() {
            InitializeComponent();
            // Setup waits for Loaded because it reads properties the caller assigns after
            // construction, such as Datas and Scan.
            this.Loaded += ExportDialog_Loaded;
        }

        void ExportDialog_Loaded(object sender, RoutedEventArgs e) {
            // Datas must hold at least one item, because First and Last throw on an empty
            // sequence. The first and last items are taken as the range bounds, so Datas is
            // expected in acquisition order.
            txtInfomation.Text = string.Format("从 {0} 到 {1} ， 共 {2} 组",
                Datas.First().AcquiredAt.ToString(),
                Datas.Last().AcquiredAt.ToString(),
                Datas.Count());

            // Diagnostic mode shows every value. Otherwise a Scan narrows the list further: not
            // diagnostic with a Scan gives the eight-entry list, not diagnostic without one gives
            // the eleven-entry list.
            var algorithms = DataLoader.Dignostic ? TotalAlgorithms : NoneDignostic;
            if (!DataLoader.Dignostic && Scan != null)
                algorithms = NoneDignosticWithScan;

            foreach (var algrithm in algorithms) {
                var cb = new CheckBox();
                cb.Content = AlgrithmNameConverter.GetAlgrithmStringName(algrithm);
                cb.HorizontalContentAlignment = HorizontalAlignment.Center;
                // The Tag carries the flag back to Button_Click, which ORs together the tags of
                // the checked boxes.
                cb.Tag = algrithm;
                // A box starts checked when its flag is set in the caller's SelectedAlgorithms;
                // for example Geometry|FieldInfo pre-checks just those two boxes.
                cb.IsChecked = (algrithm & SelectedAlgorithms) != 0;
                ltvAlgorithems.Items.Add(cb);
            }

            // Called directly because the FileType change callback does not fire for the default
            // TxtFile value, so without this the layout would not match the initial type.
            UpdateUIByFileType(FileType);
            if (Scan != null) {
                txtTitle.Text = string.Format("导出扫描数据: {0}", Scan.StartAt.ToString("F"));
            }
            else {
                txtTitle.Text = "导出激光雷达数据";
            }
        }

        public IEnumerable<LidarRawData> Datas { get; set; }
        public DataLoader DataLoader { get; set; }
        public Scan Scan { get; set; }

        public string LidarName { get; set; }

        /// <summary>
        /// Destination folder for the text, CSV and Excel exports; cleared on every file-type
        /// change.
        /// </summary>
        public static readonly DependencyProperty SavedPathProperty = DependencyProperty.Register(
            "SavedPath",
            typeof(string),
            typeof(ExportDialog),
            new UIPropertyMetadata(null)
            );

        public string SavedPath {
            get { return (string)GetValue(SavedPathProperty); }
            set { SetValue(SavedPathProperty, value); }
        }

        /// <summary>
        /// Destination file for the binary export, chosen through the save-file dialog.
        /// </summary>
        public static readonly DependencyProperty SavedFileProperty = DependencyProperty.Register(
            "SavedFile",
            typeof(string),
            typeof(ExportDialog),
            new UIPropertyMetadata(null)
            );

        public string SavedFile {
            get { return (string)GetValue(SavedFileProperty); }
            set { SetValue(SavedFileProperty, value); }
        }

        /// <summary>
        /// Flag combination of data types to export. It is read on Loaded to pre-check boxes and
        /// rebuilt from the boxes when the export starts.
        /// </summary>
        public Algrithm SelectedAlgorithms { get; set; }

        /// <summary>
        /// Free text passed to the Excel and binary exports.
        /// </summary>
        public static readonly DependencyProperty CommentProperty = DependencyProperty.Register(
            "Comment",
            typeof(string),
            typeof(ExportDialog),
            new UIPropertyMetadata(null)
            );

        public string Comment {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }


        /// <summary>
        /// The change callback re-lays out the dialog whenever the value actually changes,
        /// including changes made by the radio buttons.
        /// </summary>
        public static readonly DependencyProperty FileTypeProperty = DependencyProperty.Register(
            "FileType",
            typeof(DataLoader.ExportFileType),
            typeof(ExportDialog),
            new UIPropertyMetadata(DataLoader.ExportFileType.TxtFile, OnFileTypePropertyChanged)
            );

        public DataLoader.ExportFileType FileType {
            get { return (DataLoader.ExportFileType)GetValue(FileTypeProperty); }
            set { SetValue(FileTypeProperty, value); }
        }

        static void OnFileTypePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            var window = (ExportDialog)sender;
            window.OnFileTypeChanged((DataLoader.ExportFileType)args.NewValue);
        }

        void OnFileTypeChanged(DataLoader.ExportFileType fileType) {
            UpdateUIByFileType(fileType);
        }

        void Button_Click(object sender, RoutedEventArgs e) {
            // A new worker is made per click, so the DoWork handler attached below belongs to this
            // export alone.
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;
            bgWorker.WorkerReportsProgress = true;
            bgWorker.ProgressChanged += bgWorker_ProgressChanged;
            bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;


            // These inputs stay disabled until bgWorker_RunWorkerCompleted re-enables them. Each
            // early return below calls that handler directly for this reason.
            btnSelectPath.IsEnabled = false;
            btnExport.IsEnabled = false;
            rbTXT.IsEnabled = false;
            rbCSV.IsEnabled = false;
            rbSDF.IsEnabled = false;
            txtComment.IsEnabled = false;
            dataTypeList.IsEnabled = false;
            progressBar.Maximum = 100;
            progressBar.Minimum = 0;
            progressBar.Value = 0;

            // Rebuilt from the checkboxes, so unchecking a pre-selected type takes effect.
            SelectedAlgorithms = Algrithm.None;
            foreach (CheckBox cb in ltvAlgorithems.Items) {
                if (cb.IsChecked == true)
                    SelectedAlgorithms = SelectedAlgorithms | (Algrithm)cb.Tag;
            }

            switch (FileType) {
                case DataLoader.ExportFileType.TxtFile:
                case DataLoader.ExportFileType.CsvFile:
                case DataLoader.ExportFileType.CsvDailyFile:
                    // With no folder yet, the picker opens. If the user cancels, the path stays
                    // empty and the export is abandoned with the controls restored.
                    if (string.IsNullOrEmpty(SavedPath)) {
                        btnSelectPath_Click(null, null);
                    }
                    if (string.IsNullOrEmpty(SavedPath)) {
                        bgWorker_RunWorkerCompleted(null, null);
                        return;
                    }

                    // Dependency properties can only be read on the UI thread, so the values
                    // DoWork needs are copied to locals first.
                    var fileType = FileType;
                    var savedPath = SavedPath;

                    bgWorker.DoWork += delegate {
                        // DoWork runs on a pool thread, so UI updates go through the dispatcher.
                        // This also keeps every _sbLog access on the UI thread.
                        Dispatcher.BeginInvoke((Action)delegate {
                            _sbLog.AppendLine(string.Format("[{0}] 导出数据，文件类型：{1}，目录 \"{2}\"", DateTime.Now.ToString(), fileType, savedPath));
                            _txtOutput.Text = _sbLog.ToString();
                        });
                        try {
                            // The progress callback feeds ReportProgress, which raises
                            // ProgressChanged on the UI thread with a whole-number percentage.
                            DataLoader.ExportCaculatedData(
                                SelectedAlgorithms,
                                new PMTracer.DateTimeRange() { Min = Datas.First().AcquiredAt, Max = Datas.Last().AcquiredAt },
                                fileType,
                                savedPath,
                                (progress) => bgWorker.ReportProgress(progress));
                        }
                        catch (Exception exp) {
                            // The exception is logged rather than rethrown, so the worker
                            // completes without an error and the dialog stays open.
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] 导出操作异常：", DateTime.Now.ToString()));
                                _sbLog.AppendLine(exp.Message);
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                        finally {
                            // Logged in finally, so a completion line follows both success and
                            // failure.
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] -------- 导出操作完成 --------", DateTime.Now.ToString()));
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                    };
                    break;

                case DataLoader.ExportFileType.WholeScanExcelFile:
                    if (string.IsNullOrEmpty(SavedPath)) {
                        btnSelectPath_Click(null, null);
                    }
                    if (string.IsNullOrEmpty(SavedPath)) {
                        bgWorker_RunWorkerCompleted(null, null);
                        return;
                    }

                    // Cut-off used when limiting is off. When the box is checked, the typed value
                    // replaces it; for example "500" gives 500.
                    float rangeLimitation = 300000;
                    // Input that is not a number shows a message, restores the controls and
                    // returns focus to the field without starting the worker.
                    if (_limitRange.IsChecked == true && !float.TryParse(_rangeLimitation.Text, out rangeLimitation)) {
                        MessageBox.Show("截取距离请输入数字。");
                        bgWorker_RunWorkerCompleted(null, null);
                        _rangeLimitation.Focus();
                        return;
                    }

                    var excelPath = SavedPath;
                    var comment = Comment;

                    bgWorker.DoWork += delegate {
                        Dispatcher.BeginInvoke((Action)delegate {
                            _sbLog.AppendLine(string.Format("[{0}] 导出数据，文件类型：{1}，目录 \"{2}\"", DateTime.Now.ToString(), "Excel 一个完整扫描", excelPath));
                            _txtOutput.Text = _sbLog.ToString();
                        });

                        try {
                            // Exports the Scan rather than the Datas range, together with the
                            // lidar name, cut-off and comment.
                            DataLoader.ExportSingleScanCaculatedDataInOneExcelFile(
                                Scan,
                                excelPath,
                                LidarName,
                                SelectedAlgorithms,
                                rangeLimitation,
                                comment,
                                (progress) => bgWorker.ReportProgress(progress));
                        }
                        catch (Exception exp) {
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] 导出操作异常：", DateTime.Now.ToString()));
                                _sbLog.AppendLine(exp.Message);
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                        finally {
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] -------- 导出操作完成 --------", DateTime.Now.ToString()));
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                    };
                    break;
                case DataLoader.ExportFileType.BinaryFile:
                    // The binary export checks SavedFile, not SavedPath, and for this type the
                    // picker opens a save-file dialog.
                    if (string.IsNullOrEmpty(SavedFile)) {
                        btnSelectPath_Click(null, null);
                    }
                    if (string.IsNullOrEmpty(SavedFile)) {
                        bgWorker_RunWorkerCompleted(null, null);
                        return;
                    }

                    var savedFileName = SavedFile;
                    var rawDataComment = Comment;

                    bgWorker.DoWork += delegate {
                        Dispatcher.BeginInvoke((Action)delegate {
                            _sbLog.AppendLine(string.Format("[{0}] 导出数据，文件类型：{1}，文件 \"{2}\"", DateTime.Now.ToString(), "二进制", savedFileName));
                            _txtOutput.Text = _sbLog.ToString();
                        });

                        try {
                            // Takes no algorithm selection, which is why the data-type list is
                            // hidden for this type.
                            DataLoader.ExportRawData(
                                new PMTracer.DateTimeRange() { Min = Datas.First().AcquiredAt, Max = Datas.Last().AcquiredAt },
                                Scan,
                                savedFileName,
                                rawDataComment,
                                (progress) => bgWorker.ReportProgress(progress));
                        }
                        catch (Exception exp) {
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] 导出操作异常：", DateTime.Now.ToString()));
                                _sbLog.AppendLine(exp.Message);
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                        finally {
                            Dispatcher.BeginInvoke((Action)delegate {
                                _sbLog.AppendLine(string.Format("[{0}] -------- 导出操作完成 --------", DateTime.Now.ToString()));
                                _txtOutput.Text = _sbLog.ToString();
                            });
                        }
                    };
                    break;
            }

            // Runs whichever DoWork handler the switch attached.
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Ignores its arguments, so it can also be called directly with nulls to undo the
        /// disabling after an abandoned export.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            btnSelectPath.IsEnabled = true;
            btnExport.IsEnabled = true;
            rbTXT.IsEnabled = true;
            rbCSV.IsEnabled = true;
            rbSDF.IsEnabled = true;
            txtComment.IsEnabled = true;
            dataTypeList.IsEnabled = true;
        }

        void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            progressBar.Value = e.ProgressPercentage;
            // F1 on an int percentage always shows one zero decimal; for example 42 becomes
            // "42.0%".
            _txtProgress2.Text = string.Format("{0:F1}%", e.ProgressPercentage);
        }

        /// <summary>
        /// Cancelling either dialog leaves the stored path or file unchanged. Button_Click calls
        /// this with null arguments, which it ignores.
        /// </summary>
        private void btnSelectPath_Click(object sender, RoutedEventArgs e) {

            switch (FileType) {
                case DataLoader.ExportFileType.BinaryFile:
                    Forms.SaveFileDialog saveFileDialog = new Forms.SaveFileDialog();
                    saveFileDialog.AddExtension = true;
                    saveFileDialog.DefaultExt = "pmd";
                    saveFileDialog.Filter = "PMTracer 数据文件|*.sdf";
                    if (saveFileDialog.ShowDialog() == Forms.DialogResult.OK) {
                        SavedFile = saveFileDialog.FileName;
                    }
                    break;
                case DataLoader.ExportFileType.TxtFile:
                case DataLoader.ExportFileType.CsvFile:
                case DataLoader.ExportFileType.WholeScanExcelFile:
                case DataLoader.ExportFileType.CsvDailyFile:
                    Forms.FolderBrowserDialog openFolderDialog = new Forms.FolderBrowserDialog();
                    if (openFolderDialog.ShowDialog() == Forms.DialogResult.OK) {
                        SavedPath = openFolderDialog.SelectedPath;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each radio handler only sets FileType; the property's change callback updates the layout
        /// and clears SavedPath.
        /// </summary>
        private void rbSDF_Checked(object sender, RoutedEventArgs e) {
            FileType = DataLoader.ExportFileType.BinaryFile;
        }

        private void rbTXT_Checked(object sender, RoutedEventArgs e) {
            FileType = DataLoader.ExportFileType.TxtFile;
        }

        private void rbCSV_Checked(object sender, RoutedEventArgs e) {
            FileType = DataLoader.ExportFileType.CsvFile;
        }

        private void rbCSVPerDay_Checked(object sender, RoutedEventArgs e) {
            FileType = DataLoader.ExportFileType.CsvDailyFile;
        }

        private void rbWholeScanExcel_Checked(object sender, RoutedEventArgs e) {
            FileType = DataLoader.ExportFileType.WholeScanExcelFile;
        }

        /// <summary>
        /// Switching type clears SavedPath, so a folder picked under one type has to be picked
        /// again.
        /// </summary>
        private void UpdateUIByFileType(DataLoader.ExportFileType fileType) {
            switch (fileType) {
                case DataLoader.ExportFileType.TxtFile:
                case DataLoader.ExportFileType.CsvFile:
                case DataLoader.ExportFileType.CsvDailyFile:
                case DataLoader.ExportFileType.WholeScanExcelFile:
                    SavedPath = null;
                    // TextBox.Text binds two-way by default, so this local value goes through the
                    // binding, which stays and shows later SavedPath changes.
                    txtPath.Text = null;
                    txtLocation.Text = "导出到目录";
                    dataTypeList.Visibility = Visibility.Visible;
                    // Of the folder types only the Excel export writes the comment.
                    commentPanel.Visibility = fileType == DataLoader.ExportFileType.WholeScanExcelFile ? Visibility.Visible : Visibility.Collapsed;

                    txtPath.Visibility = Visibility.Visible;
                    // Hidden rather than Collapsed keeps the unused box's layout space, so
                    // swapping between the path and the file name does not shift the layout.
                    txtFileName.Visibility = Visibility.Hidden;
                    break;
                case DataLoader.ExportFileType.BinaryFile:
                    // SavedFile is kept when switching to binary; only the folder path is cleared.
                    SavedPath = null;
                    txtPath.Text = null;
                    txtLocation.Text = "导出到文件";
                    // No algorithm choice applies to the raw binary export, so the type list is
                    // removed from the layout.
                    dataTypeList.Visibility = Visibility.Collapsed;
                    commentPanel.Visibility = Visibility.Visible;

                    txtPath.Visibility = Visibility.Hidden;
                    txtFileName.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}
