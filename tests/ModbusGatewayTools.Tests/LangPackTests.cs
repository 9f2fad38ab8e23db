using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MultiLang;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class LangPackTests
    {
        // The shipped *.lang.xml files are copied beside the program and, through the project
        // reference, into this test's output folder.
        static readonly string LangDir = AppContext.BaseDirectory;

        static List<APLangPack.CValuePair> ReadShipped(string id)
        {
            return APLangPack.LangValueListFromXml(File.ReadAllText(Path.Combine(LangDir, id + ".lang.xml")));
        }

        // The LangId setter loads the chosen file and only then saves the id, and the save
        // calls App.UpdateCulture. App derives from a WPF type, which cannot load here, so
        // compiling the save method throws after the texts are loaded.
        static void SetLangId(APLangPack pack, string id)
        {
            try
            {
                pack.LangId = id;
            }
            catch (FileNotFoundException ex) when ((ex.FileName ?? "").StartsWith("PresentationFramework"))
            {
            }
        }

        [Fact]
        public void LangPack_FindsTheShippedLanguagesAndLooksUpTexts()
        {
            var pack = new APLangPack();
            pack.LangDir = LangDir;

            Assert.Equal(new[] { "en", "zh" }, pack.LangTypeList.Select(x => x.LangId).OrderBy(x => x));

            SetLangId(pack, "zh");
            Assert.Equal("zh", pack.LangId);
            Assert.Equal("确定", pack.LangText["OK"]);
            Assert.Equal("取消", pack.LangText[" cancel "]);
            Assert.Equal("No_Such_Key", pack.LangText[" No_Such_Key "]);

            SetLangId(pack, "en");
            Assert.Equal("Cancel", pack.LangText["Cancel"]);
        }

        [Fact]
        public void ShippedFiles_HoldTheSameKeysAndTheTextsTheCodeReliesOn()
        {
            var en = ReadShipped("en");
            var zh = ReadShipped("zh");

            Assert.NotEmpty(en);
            Assert.Equal(en.Select(x => x.Key), zh.Select(x => x.Key));
            Assert.Equal(en.Count, en.Select(x => x.Key.ToUpper()).Distinct().Count());

            foreach (var file in new[] { en, zh })
            {
                var text = file.ToDictionary(x => x.Key, x => x.Text);
                foreach (var key in new[] { "OK", "Cancel", "Yes", "No" })
                {
                    Assert.False(string.IsNullOrWhiteSpace(text[key]), key);
                }
                // protocolType.Text is compared with these literals.
                Assert.Equal("HART To Modbus", text["HT_HTToMD"]);
                Assert.Equal("DP", text["DP_MDToDP"]);
                // string.Format puts the port name in.
                Assert.Contains("{0}", text["Msg_IsOpened"]);
                Assert.Contains("{0}", text["Msg_SeriaOccupylError"]);
            }

            // CustomCMD.CMDModeName maps these stored texts back to their keys.
            var enText = en.ToDictionary(x => x.Key, x => x.Text);
            var zhText = zh.ToDictionary(x => x.Key, x => x.Text);
            Assert.Equal(new[] { "On Startup", "Continuous", "On Data Change", "Disabled" },
                new[] { "HT_Init", "HT_Polling", "HT_Change", "HT_OutputNO" }.Select(k => enText[k]));
            Assert.Equal(new[] { "初始化", "轮询", "逢变", "不输出" },
                new[] { "HT_Init", "HT_Polling", "HT_Change", "HT_OutputNO" }.Select(k => zhText[k]));
        }
    }
}
