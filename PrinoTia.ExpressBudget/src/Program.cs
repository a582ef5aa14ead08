/*
 * Entry point: turns on DevExpress form skins with the "iMaginary" skin, then runs BudgetForm as
 * the main window on an STA thread.
 */
using System;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;

namespace PrinoTia.ExpressBudget
{
    internal static class Program
    {
        [STAThread()]
        private static void Main()
        {
            SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SkinName = "iMaginary";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new BudgetForm());
        }
    }
}
