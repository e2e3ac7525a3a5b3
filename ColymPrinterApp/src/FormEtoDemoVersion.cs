using Eto.Forms;
using WelviMex.Basic.Properties;
using WelviMex.Common;

namespace MultiPlatformUI
{
    /// <summary>
    /// Shown while the licence is a demo: the user activates the licence (appLic), which ends the
    /// printer app, or goes on with the demo (dvLic).
    /// </summary>
    public class FormEtoDemoVersion : Dialog
    {
        public enum enmDialogResult { appLic, dvLic, PreRelLic }

        public enmDialogResult dialogResult = enmDialogResult.dvLic;

        public FormEtoDemoVersion(LiPo liPo)
        {
            Title = "colymp";
            var activate = new Button { Text = "Activate" };
            activate.Click += (s, e) => Finish(enmDialogResult.appLic);
            var useDemo = new Button { Text = Resources.Activation_useWOActivation_eng };
            useDemo.Click += (s, e) => Finish(enmDialogResult.dvLic);
            Content = new StackLayout
            {
                Padding = 10,
                Spacing = 10,
                Items = { new Label { Text = liPo.ActivationTime }, new Label { Text = Resources.Activation_HintUsageWoActivation_eng }, activate, useDemo }
            };
        }

        void Finish(enmDialogResult result)
        {
            dialogResult = result;
            Close();
        }
    }
}
