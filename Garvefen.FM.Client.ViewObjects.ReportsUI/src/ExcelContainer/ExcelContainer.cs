/*
 * Hosts a running Excel application window inside a Windows Forms user control. LoadWorkbook
 * starts Excel through late-bound COM automation on first use, makes Excel's main window a child
 * of this control with user32 calls, opens the given file and sizes the window to the control; the
 * Resize handler keeps that size in step afterwards. The Excel application object, its Workbooks
 * collection, the open workbook and the window handle are shared by all methods, so LoadWorkbook
 * has to run before the others have anything to act on. QuitExcel saves, closes, quits and
 * releases the COM objects and resets the handle, so a later load starts a fresh Excel instance.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

namespace ExcelContainer
{
    public class ExcelContainer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Window handles are declared as int here, so the control's handle is converted with
        /// ToInt32 before each call.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int FindWindow( string strclassName, string strWindowName );
        [DllImport("user32.dll")]
        static extern int SetParent( int hWndChild, int hWndNewParent );
        [DllImport("user32.dll")]
        static extern bool SetWindowPos( int hWnd,int hWndInsertAfter,int X,int Y,int cx,int cy,uint uFlags );
        [DllImport("user32.dll")]
        static extern bool MoveWindow( int hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint );
        [DllImport("user32.dll")]
        public static extern int FindWindowEx(int hwndParent, int hwndChildAfter, string lpszClass, int missing);
        
        /// <summary>
        /// SetWindowPos flags, combined in LoadWorkbook so the call changes only the size of the
        /// Excel window, keeping its z-order and position and redrawing its frame.
        /// </summary>
        const int SWP_NOZORDER = 0x0004;
        const int SWP_NOMOVE = 0x0002;
        const int SWP_DRAWFRAME = 0x0020;
        /// <summary>
        /// Zero means no handle is known yet; LoadWorkbook reads it from Excel's Hwnd property only
        /// while it is zero, and QuitExcel sets it back to zero.
        /// </summary>
        public int excelWnd;
        private string filename;
        /// <summary>
        /// The Excel objects are held as plain object and reached through reflection InvokeMember,
        /// so no Excel interop assembly is referenced at compile time.
        /// </summary>
        private object xl;
        private object workbook;
        private object workbooks;
        private readonly System.ComponentModel.Container components;

        public ExcelContainer()
        {
            InitializeComponent();
            this.excelWnd = 0;

        }

        private void InitializeComponent()
        {
            this.Name = "ExcelControl";
            this.Size = new System.Drawing.Size(400, 400);
            this.Resize += new EventHandler(OnResize);
        }

        /// <summary>
        /// Завершение работы контрола и его узлов
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the Excel instance and its COM
            // objects are shut down separately through QuitExcel.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Закрытие текущего документа
        /// </summary>
        public void CloseWorkbook()
        {
            try
            {
                if (this.workbook != null)
                {
                    // True is the SaveChanges argument of Excel's Workbook.Close, so pending edits
                    // are written back to the file before closing.
                    workbook.GetType().InvokeMember("Close", System.Reflection.BindingFlags.InvokeMethod, null, workbook, new object[] { true });

                    // Releasing the wrapper and clearing the field lets later calls see that no
                    // workbook is open; any exception is swallowed by the empty catch.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                    workbook = null;                    
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Сохранить выбранный Exel документ
        /// </summary>
        public void SaveWorkbook()
        {
            // Failures are swallowed, so a caller gets no sign of whether the save happened.
            try
            {
                this.workbooks.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, this.workbook, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Загрузка рабочей книги в контрол
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadWorkbook(string fileName)
        {
            // The name is stored before anything else, so it is kept even if starting Excel fails.
            this.filename = fileName;

            try
            {
                if (this.xl == null)
                {
                    // The Excel application is created once and reused until QuitExcel clears it;
                    // if the ProgID is not registered the lookup yields null, creation throws and
                    // the empty catch ends the load silently.
                    this.xl = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
                }

                // Any previous workbook is closed, with saving, before the new one opens, so the
                // control holds one workbook at a time.
                if (this.workbook != null)
                {                    
                    CloseWorkbook();
                }

                if (this.excelWnd == 0)
                {
                    // Takes the main window handle of the Excel instance created above.
                    this.excelWnd = Convert.ToInt32(this.xl.GetType().InvokeMember("Hwnd", System.Reflection.BindingFlags.GetProperty, null, this.xl, null));
                }

                // If Excel reports a zero handle, nothing is reparented or opened.
                if (this.excelWnd != 0)
                {
                    // With this control as parent, Excel's window is drawn inside the control and
                    // moves with it.
                    SetParent(this.excelWnd, this.Handle.ToInt32());
                    this.workbooks = xl.GetType().InvokeMember("Workbooks", System.Reflection.BindingFlags.GetProperty, null, this.xl, null);
                    this.workbook = this.workbooks.GetType().InvokeMember("Open", System.Reflection.BindingFlags.InvokeMethod, null, this.workbooks,
                        new object[] { this.filename, true });
                    // Excel is marked as under user control and made visible only after the
                    // workbook has been activated, so the loaded workbook is the one shown.
                    this.xl.GetType().InvokeMember("UserControl", System.Reflection.BindingFlags.SetProperty, null, this.xl, new object[] { true });

                    this.workbook.GetType().InvokeMember("Activate", System.Reflection.BindingFlags.InvokeMethod, null, this.workbook, null);
                    
                    this.xl.GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.xl, new object[] { true });

                    // NOMOVE and NOZORDER make this call change only the size; MoveWindow then
                    // sets the top-left corner of the control's client area and repaints. With the
                    // default 400 by 400 size, Excel ends up 400 by 400 at (0, 0).
                    SetWindowPos(this.excelWnd, this.Handle.ToInt32(), 0, 0, this.Bounds.Width, this.Bounds.Height, SWP_NOZORDER | SWP_NOMOVE | SWP_DRAWFRAME);
                    MoveWindow(this.excelWnd, 0, 0, this.Bounds.Width, this.Bounds.Height, true);

                    // SendKeys targets whichever window has keyboard focus at this moment.
                    SendKeys.Send(Keys.F2.ToString());
                    SendKeys.Send("{ESC}");
                }
                
            }
            catch
            {
            }
        }
        /// <summary>        
        /// закрыть excel
        /// </summary>
        public void QuitExcel()
        {
            // The handle is reset first, so even if Quit fails the next LoadWorkbook reads Hwnd
            // again.
            this.excelWnd = 0;
            // Saving runs before closing; both swallow their own errors, so a failure in one does
            // not stop the other.
            SaveWorkbook();
            CloseWorkbook();
            if (this.xl != null)
            {
                try
                {
                    this.xl.GetType().InvokeMember("Quit", System.Reflection.BindingFlags.InvokeMethod, null, this.xl, null);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.xl);
                    this.xl = null;
                    this.workbook = null;
                    this.workbooks = null;
                    // Collecting twice around WaitForPendingFinalizers releases COM wrappers still
                    // waiting for finalization; the sleep then blocks the calling thread for one
                    // second.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    Thread.Sleep(1000);
                }
                catch
                {
                }
            }
        }

        private void OnResize(object sender, EventArgs e)
        {
            // Keeps the hosted Excel window filling the control, using the same position and size
            // rule as LoadWorkbook.
            MoveWindow(this.excelWnd,0,0, this.Bounds.Width, this.Bounds.Height, true);
        }
    }
}
