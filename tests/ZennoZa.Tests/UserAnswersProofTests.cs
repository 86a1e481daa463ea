using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using ZennoZa.Utils;

namespace ZennoZa.Tests
{
    // Proof that the test support works under mono; may be dropped once the job tests of issue 9
    // use UserAnswers.
    public class UserAnswersProofTests
    {
        [Fact]
        public void DialogsAreAnsweredAsAUserWouldInsideNestedModalLoops() => UserAnswers.RunSta(() =>
        {
            string package = Samples.BiddingPackage("PROOF-1", ".zs"), saved = Path.Combine(Samples.Dir, "out", "投标");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            using (var form = new Form { Text = "proof" })
            using (var user = new UserAnswers().File(package).Button("Yes").File(saved).Button("确定").Cancel().File(Samples.Dir).Button("OK"))
            {
                form.Show();
                string opened = null, savedAs = null, folder = null;
                DialogResult confirm = DialogResult.None, modal = DialogResult.None, cancelled = DialogResult.None;
                using (var open = new OpenFileDialog { Filter = "资格预审或招标文件|*.egp;*.zs" })
                    if (open.ShowDialog(form) == DialogResult.OK) opened = open.FileName;
                confirm = MessageBox.Show(form, "是否继续？", "提示", MessageBoxButtons.YesNo);
                using (var save = new SaveFileDialog { Filter = "投标工程文件 (*.zsp)|*.zsp", DefaultExt = ".zsp", AddExtension = true })
                    if (save.ShowDialog(form) == DialogResult.OK) savedAs = save.FileName;
                // A modal form with its own buttons, opening a cancelled file dialog from its button (nested loops).
                using (var dialog = new Form { Text = "错误提示" })
                {
                    var ok = new Button { Text = "确定" };
                    ok.Click += (s, e) =>
                    {
                        using (var again = new OpenFileDialog()) cancelled = again.ShowDialog(dialog);
                        dialog.DialogResult = DialogResult.OK;
                    };
                    dialog.Controls.Add(new Label { Text = "请选择有效的招标文件", Top = 10 });
                    dialog.Controls.Add(ok);
                    ok.Top = 40;
                    modal = dialog.ShowDialog(form);
                }
                using (var browse = new FolderBrowserDialog())
                    if (browse.ShowDialog(form) == DialogResult.OK) folder = browse.SelectedPath;
                bool done = false;
                Task.Delay(50).ContinueWith(t => done = MessageBox.Show(form, "完成") == DialogResult.OK, TaskScheduler.FromCurrentSynchronizationContext());
                UserAnswers.PumpUntil(() => done);

                user.AssertDone();
                Assert.Equal((package, saved + ".zsp", Samples.Dir.TrimEnd('/')), (opened, savedAs, folder?.TrimEnd('/')));
                Assert.Equal((DialogResult.Yes, DialogResult.OK, DialogResult.Cancel), (confirm, modal, cancelled));
                Assert.Contains("是否继续？", user.Seen[1]);
                Assert.Contains("请选择有效的招标文件", user.Seen[3]);
                Assert.Equal(7, user.Seen.Count);
                Assert.True(XmlFileDeal.ZBFileZip(opened).result);
                Assert.True(GlobalSettings.isPhaseOne);
                Assert.Equal(2, XmlFileDeal.GetMostFilesFromXML(2).Count);
                Directory.Delete(Path.Combine(SettingsHelper.workDir, GlobalSettings.projectDir), true);
            }
        });

        [Fact]
        public void HomePageOpenRefusalsAreAnsweredThroughTheProgramsOwnDialogs() => UserAnswers.RunSta(() =>
        {
            using (var window = new FirstWindow())
            using (var user = new UserAnswers().File(Samples.BiddingPackage("PROOF-2")).Button("确定")
                .File(Samples.BiddingPackage("PROOF-2", ".egpp", exeVersion: "5.2.0.0")).Button("确定").Cancel())
            {
                window.Show();
                for (int i = 0; i < 3; i++) Assert.True(UserAnswers.Click(window, "打开..."));
                user.AssertDone();
                Assert.Equal(new[] { "选择投标文件", "错误提示", "选择投标文件", "温馨提示", "选择投标文件" }, user.Seen.Select(t => t.Split('|')[0].Trim()));
                Assert.Contains("请选择有效的投标文件（.egpp 或 .zsp）", user.Seen[1]);
                Assert.Contains("当前招标文件版本太低", user.Seen[3]);
                Assert.True(UserAnswers.All(window).Single(c => c.Text == "打开...").Enabled);
                Directory.Delete(Path.Combine(SettingsHelper.workDir, "PROOF-2"), true);
            }
        });
    }
}
