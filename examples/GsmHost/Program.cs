// The start: does the analyzer's part for the GSM mode. Creates the mode, shows its view with the
// FREQ, Mode Setup and Mode Preset hardkeys, and runs each SCPI line of standard input through the
// mode's SCPI tree on the UI thread, printing each answer on standard output.
// Options: --family NAME (ProductFamilyEnum), --touch, --meas NAME.
using System;
using System.Threading;
using System.Windows.Forms;
using Agilent.SA.ExtensionModules;
using Agilent.SA.GSM;
using Agilent.SA.Utils;
using Keysight.SA.InstConfInterfaces;

namespace GsmHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string measName = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--family")
                {
                    LicenseUtil.InstrumentProductFamily = (ProductFamilyEnum)Enum.Parse(typeof(ProductFamilyEnum), args[++i], true);
                }
                else if (args[i] == "--touch")
                {
                    EnumUtils.IsTouchUI = true;
                }
                else if (args[i] == "--meas")
                {
                    measName = args[++i];
                }
            }

            using (GsmApplication application = new GsmApplication())
            {
                application.Initialize(null, measName);
                GsmAppDisplay display = new GsmAppDisplay(new InstrumentStyle(), application) { Dock = DockStyle.Fill };
                FlowLayoutPanel hardkeys = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40 };
                AddHardkey(hardkeys, "FREQ", display.PressFrequency);
                AddHardkey(hardkeys, "Mode Setup", display.PressModeSetup);
                AddHardkey(hardkeys, "Mode Preset", display.PressModePreset);
                Form window = new Form { Text = "GSM/EDGE", Width = 800, Height = 520 };
                window.Controls.Add(display);
                window.Controls.Add(hardkeys);

                Thread scpiReader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null)
                    {
                        string answer = (string)window.Invoke(new Func<string>(() => application.ScpiTree.Execute(line)));
                        if (answer.Length > 0)
                        {
                            Console.WriteLine(answer);
                        }
                    }
                    window.BeginInvoke(new Action(window.Close));
                }) { IsBackground = true };
                window.Shown += (sender, e) => scpiReader.Start();
                System.Windows.Forms.Application.Run(window);
            }
        }

        private static void AddHardkey(Control hardkeys, string label, Action press)
        {
            Button button = new Button { Text = label, Width = 110 };
            button.Click += (sender, e) => press();
            hardkeys.Controls.Add(button);
        }
    }
}
