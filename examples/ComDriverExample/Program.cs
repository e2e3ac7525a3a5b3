// The printer driver's part, as a driver's settings page calls the COM class: there is no COM
// here, so this creates COMPrintConfig directly and uses it through ICOMPrintConfig only.
using System;
using WelviMex.ComServer;

namespace ComDriverExample
{
    public static class Program
    {
        /// <summary>
        /// Expects the path of a printer configuration as args[0].
        /// </summary>
        public static void Main(string[] args)
        {
            ICOMPrintConfig config = new COMPrintConfig();

            // Each call below uses this index to address the file's entry in the recent-files
            // list.
            int index = config.GetMRUIndexOfFileName(args[0]);
            Console.WriteLine("GetMRUIndexOfFileName: " + index);
            Console.WriteLine("GetMRUList: " + string.Join(", ", config.GetMRUList()));
            PrintData(config, index);
            // Passes 1 for landscape, as the label says. Printing the entry's data again shows the
            // change.
            Console.WriteLine("SetOrientation(landscape): " + config.SetOrientation(index, 1));
            PrintData(config, index);
            config.SaveMRUList();
            Console.WriteLine("SaveMRUList: done");
            bool show = config.GetShowPrintPreview();
            Console.WriteLine("GetShowPrintPreview: " + show);
            // Flips the preview setting, reads it back, then restores the first value, so the run
            // leaves the setting as it found it.
            config.SetShowPrintPreview(!show);
            Console.WriteLine("SetShowPrintPreview({0}), read back: {1}", !show, config.GetShowPrintPreview());
            config.SetShowPrintPreview(show);
        }

        static void PrintData(ICOMPrintConfig config, int index)
        {
            // GetData takes these values by ref, so they are created first. Path, description and
            // icc come back as out values.
            structRectCom area = new structRectCom();
            structSizeCom paper = new structSizeCom(), dpi = new structSizeCom();
            int orientation = 0;
            bool ok = config.GetData(index, out string path, out string description, out string icc, ref area, ref paper, ref dpi, ref orientation);
            Console.WriteLine("GetData: {0} path={1} description={2} icc={3} area=({4},{5},{6},{7}) paper={8}x{9} dpi={10}x{11} orientation={12}",
                ok, path, description, icc, area.left, area.top, area.right, area.bottom, paper.width, paper.height, dpi.width, dpi.height, orientation);
        }
    }
}
