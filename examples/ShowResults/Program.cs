using System;
using System.IO;
using System.Windows.Forms;

namespace PluginTester
{
    // The caller's part: builds a result from the command line and shows it in frmResults.
    //   ShowResults DIR              the entries of directory DIR
    //   ShowResults --control TEXT   a Label showing TEXT
    public class ShowResults
    {
        [STAThread]
        public static void Main(string[] args)
        {
          object result;
          if (args.Length == 2 && args[0] == "--control")
            result = new Label { Text = args[1] };
          else if (args.Length == 1)
            result = new DirectoryInfo(args[0]).GetFileSystemInfos();
          else
          {
            Console.WriteLine("usage: ShowResults DIR | ShowResults --control TEXT");
            return;
          }

          frmResults form = new frmResults(result);
          form.FormClosed += delegate(object sender) { Console.WriteLine("Results window closed."); };
          Application.Run(form);
        }
    }
}
