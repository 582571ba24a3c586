/*
 * Checks that FileControl's file encryption round-trips, both from the file and from the file's
 * bytes as Base64 through DecryptConf. It also checks that AppFacade runs a command type
 * registered under a name until that name is removed. CountCommand records its calls in static
 * fields, so the test resets Count before using it.
 */
using System.IO;
using CoreSystem;
using Xunit;

namespace Program.Tests
{
    [Collection("Game")]
    public class BuildJoinTests
    {
        /// <summary>
        /// Counts executions and keeps the last message body in static fields, so it can be checked
        /// after the facade runs it.
        /// </summary>
        class CountCommand : ControllerCommand
        {
            public static int Count;
            public static object LastBody;
            public override void Execute(IMessage message)
            {
                Count++;
                LastBody = message.Body;
            }
        }

        [Fact]
        public void ConfEncodedWithZxoDecodesBackThroughFileControl()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string path = Path.Combine(dir, "conf.bin");
            string json = "{\"player\":[{\"name\":\"player\",\"coin\":\"100\"}]}";

            FileControl.EncryptFile(path, json);

            // The stored text must differ from the JSON, yet decrypt back to it exactly.
            Assert.NotEqual(json, File.ReadAllText(path));
            Assert.Equal(json, FileControl.DecryptFile(path));
            Assert.Equal(json, FileControl.DecryptConf(System.Convert.ToBase64String(File.ReadAllBytes(path))));
        }

        [Fact]
        public void FacadeRunsARegisteredCommandUntilItIsRemoved()
        {
            // Count is static, so it is reset before registering.
            CountCommand.Count = 0;
            AppFacade.Instance.RegisterCommand("TestCount", typeof(CountCommand));
            AppFacade.Instance.SendMessageCommand("TestCount", "body");
            Assert.Equal(1, CountCommand.Count);
            Assert.Equal("body", CountCommand.LastBody);

            // After removal a send runs nothing and the count stays at 1.
            AppFacade.Instance.RemoveMultiCommand("TestCount");
            AppFacade.Instance.SendMessageCommand("TestCount", "again");
            Assert.Equal(1, CountCommand.Count);
        }
    }
}
