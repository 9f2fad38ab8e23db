/*
 * Builds an XML snapshot of the gateway configuration currently shown in the window and returns it
 * as an XDocument. It reads three text controls and fixed positions in the data source collections
 * behind the window. The snapshot holds device identity, 21 public settings, and one section per
 * point group: eight entries each for analog and digital inputs and outputs, ten each for float,
 * UNSIGN32, UNSIGN16 and UNSIGN8, and two for octet strings. The method has no side effects on
 * success. Any failure while reading gives a null result and a bound help-text message in place of
 * an exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;
using Microsoft.Win32;





namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Reads WPF controls and window-owned collections, and its catch block changes HelpInfo,
        /// so it belongs on the UI thread like the other handlers of this window. On success it
        /// changes nothing in the window and returns a new document each call. The caller must
        /// check for null before saving or sending the result, because that is the only failure
        /// signal it receives. Each collection must already be filled to the counts used below. For
        /// example, PublicDataSource needs entries 0 through 20, so a list of 20 items fails at
        /// index 20 and yields null.
        /// </summary>
        private XDocument CreateFFXMLFile()
        {
            // Starts as null so that any failure returns null. The assignment below runs only
            // after the whole nested constructor expression has finished. If any indexer or
            // property read inside it throws, nothing is assigned, and the variable is still null
            // when the catch block returns it. A caller never gets a partly built document: it
            // gets either a complete tree or null.
            XDocument ffFile=null;
            // The try block covers every indexer and property read in the tree. An index past the
            // end of a data source, or a getter that throws, is turned into the null return with a
            // message instead of leaving the method as an exception.
            try
            {
                // Child element order follows the positions read from each source, so index 5 of
                // FloatDataSource always becomes Float5. XElement writes bool content as "true" or
                // "false" and number content in invariant form, so the text does not depend on the
                // current culture. Only entry 0 of each group gets an IsChecked child; the other
                // entries write RwFlag, ReadFunCode, WriteFunCode, DataFormat and Address only.
                // Section and entry names such as USING32Info and Octet_0 are literal strings
                // separate from the source names. Anything that reads the file back must match
                // these exact names and this nesting.
                ffFile = new XDocument(
                           new XElement("Root",
                               new XAttribute("ProtocolCode", "0x0313"),
                               new XElement("DevInfo",
                                    new XElement("MftID", mftID.Text.ToString()),
                                    new XElement("DevType", devType.Text.ToString()),
                                    new XElement("ProtocolType", protocolType.Text.ToString())
                               ),
                               new XElement("PublicInfo",
                                    new XElement("DataCfgFlag", PublicDataSource[0].SelectedID),
                                    new XElement("SN", PublicDataSource[1].Values),
                                    new XElement("AnalogInputNum", PublicDataSource[2].SelectedID),
                                    new XElement("AnalogOutputNum", PublicDataSource[3].SelectedID),
                                    new XElement("DigitalInputNum", PublicDataSource[4].SelectedID),
                                    new XElement("DigitalOutputNum", PublicDataSource[5].SelectedID),
                                    new XElement("FloatNum", PublicDataSource[6].SelectedID),
                                    new XElement("UNSIGN32Num", PublicDataSource[7].SelectedID),
                                    new XElement("UNSIGN16Num", PublicDataSource[8].SelectedID),
                                    new XElement("UNSIGN8Num", PublicDataSource[9].SelectedID),
                                    new XElement("OctetNum", PublicDataSource[10].SelectedID),
                                    new XElement("BautRate", PublicDataSource[11].SelectedID),
                                    new XElement("DataBits", PublicDataSource[12].SelectedID),
                                    new XElement("Parity", PublicDataSource[13].SelectedID),
                                    new XElement("PhysicalStandard", PublicDataSource[14].SelectedID),
                                    new XElement("StopBits", PublicDataSource[15].SelectedID),
                                    new XElement("Address", PublicDataSource[16].Values),
                                    new XElement("CRC", PublicDataSource[17].SelectedID),
                                    new XElement("TimeOut", PublicDataSource[18].Values),
                                    new XElement("RetryNum", PublicDataSource[19].SelectedID),
                                    new XElement("ErrorParam", PublicDataSource[20].SelectedID)
                               ),
                               new XElement("AnalogInputInfo",
                                        new XElement("AnalogInput0",
                                            new XElement("IsChecked", AnalogInputDataSource[0].IsChecked),
                                            new XElement("RwFlag", AnalogInputDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[0].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[0].Address)
                                        ),
                                        new XElement("AnalogInput1",
                                            new XElement("RwFlag", AnalogInputDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[1].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[1].Address)
                                        ),
                                        new XElement("AnalogInput2",
                                            new XElement("RwFlag", AnalogInputDataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[2].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[2].Address)
                                        ),
                                        new XElement("AnalogInput3",
                                            new XElement("RwFlag", AnalogInputDataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[3].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[3].Address)
                                        ),
                                        new XElement("AnalogInput4",
                                            new XElement("RwFlag", AnalogInputDataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[4].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[4].Address)
                                        ),
                                        new XElement("AnalogInput5",
                                            new XElement("RwFlag", AnalogInputDataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[5].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[5].Address)
                                        ),
                                        new XElement("AnalogInput6",
                                            new XElement("RwFlag", AnalogInputDataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[6].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[6].Address)
                                        ),
                                        new XElement("AnalogInput7",
                                            new XElement("RwFlag", AnalogInputDataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogInputDataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogInputDataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogInputDataSource[7].SelectDataFormatID),
                                            new XElement("Address", AnalogInputDataSource[7].Address)
                                        )
                               ),
                               new XElement("AnalogOutputInfo",
                                        new XElement("AnalogOutput0",
                                            new XElement("IsChecked", AnalogOutputDataSource[0].IsChecked),
                                            new XElement("RwFlag", AnalogOutputDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[0].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[0].Address)
                                        ),
                                        new XElement("AnalogOutput1",
                                            new XElement("RwFlag", AnalogOutputDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[1].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[1].Address)
                                        ),
                                        new XElement("AnalogOutput2",
                                            new XElement("RwFlag", AnalogOutputDataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[2].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[2].Address)
                                        ),
                                        new XElement("AnalogOutput3",
                                            new XElement("RwFlag", AnalogOutputDataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[3].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[3].Address)
                                        ),
                                        new XElement("AnalogOutput4",
                                            new XElement("RwFlag", AnalogOutputDataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[4].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[4].Address)
                                        ),
                                        new XElement("AnalogOutput5",
                                            new XElement("RwFlag", AnalogOutputDataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[5].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[5].Address)
                                        ),
                                        new XElement("AnalogOutput6",
                                            new XElement("RwFlag", AnalogOutputDataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[6].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[6].Address)
                                        ),
                                        new XElement("AnalogOutput7",
                                            new XElement("RwFlag", AnalogOutputDataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", AnalogOutputDataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", AnalogOutputDataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", AnalogOutputDataSource[7].SelectDataFormatID),
                                            new XElement("Address", AnalogOutputDataSource[7].Address)
                                        )
                               ),
                               new XElement("DigitalInputInfo",
                                        new XElement("DigitalInput0",
                                            new XElement("IsChecked", DigitalInputDataSource[0].IsChecked),
                                            new XElement("RwFlag", DigitalInputDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[0].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[0].Address)
                                        ),
                                        new XElement("DigitalInput1",
                                            new XElement("RwFlag", DigitalInputDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[1].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[1].Address)
                                        ),
                                        new XElement("DigitalInput2",
                                            new XElement("RwFlag", DigitalInputDataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[2].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[2].Address)
                                        ),
                                        new XElement("DigitalInput3",
                                            new XElement("RwFlag", DigitalInputDataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[3].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[3].Address)
                                        ),
                                        new XElement("DigitalInput4",
                                            new XElement("RwFlag", DigitalInputDataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[4].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[4].Address)
                                        ),
                                        new XElement("DigitalInput5",
                                            new XElement("RwFlag", DigitalInputDataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[5].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[5].Address)
                                        ),
                                        new XElement("DigitalInput6",
                                            new XElement("RwFlag", DigitalInputDataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[6].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[6].Address)
                                        ),
                                        new XElement("DigitalInput7",
                                            new XElement("RwFlag", DigitalInputDataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalInputDataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalInputDataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalInputDataSource[7].SelectDataFormatID),
                                            new XElement("Address", DigitalInputDataSource[7].Address)
                                        )
                               ),
                               new XElement("DigitalOutputInfo",
                                        new XElement("DigitalOutput0",
                                            new XElement("IsChecked", DigitalOutputDataSource[0].IsChecked),
                                            new XElement("RwFlag", DigitalOutputDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[0].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[0].Address)
                                        ),
                                        new XElement("DigitalOutput1",
                                            new XElement("RwFlag", DigitalOutputDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[1].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[1].Address)
                                        ),
                                        new XElement("DigitalOutput2",
                                            new XElement("RwFlag", DigitalOutputDataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[2].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[2].Address)
                                        ),
                                        new XElement("DigitalOutput3",
                                            new XElement("RwFlag", DigitalOutputDataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[3].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[3].Address)
                                        ),
                                        new XElement("DigitalOutput4",
                                            new XElement("RwFlag", DigitalOutputDataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[4].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[4].Address)
                                        ),
                                        new XElement("DigitalOutput5",
                                            new XElement("RwFlag", DigitalOutputDataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[5].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[5].Address)
                                        ),
                                        new XElement("DigitalOutput6",
                                            new XElement("RwFlag", DigitalOutputDataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[6].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[6].Address)
                                        ),
                                        new XElement("DigitalOutput7",
                                            new XElement("RwFlag", DigitalOutputDataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", DigitalOutputDataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", DigitalOutputDataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", DigitalOutputDataSource[7].SelectDataFormatID),
                                            new XElement("Address", DigitalOutputDataSource[7].Address)
                                        )
                               ),
                               new XElement("FloatInfo",
                                        new XElement("Float0",
                                            new XElement("IsChecked", FloatDataSource[0].IsChecked),
                                            new XElement("RwFlag", FloatDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[0].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[0].Address)
                                        ),
                                        new XElement("Float1",
                                            new XElement("RwFlag", FloatDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[1].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[1].Address)
                                        ),
                                        new XElement("Float2",
                                            new XElement("RwFlag", FloatDataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[2].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[2].Address)
                                        ),
                                        new XElement("Float3",
                                            new XElement("RwFlag", FloatDataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[3].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[3].Address)
                                        ),
                                        new XElement("Float4",
                                            new XElement("RwFlag", FloatDataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[4].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[4].Address)
                                        ),
                                        new XElement("Float5",
                                            new XElement("RwFlag", FloatDataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[5].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[5].Address)
                                        ),
                                        new XElement("Float6",
                                            new XElement("RwFlag", FloatDataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[6].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[6].Address)
                                        ),
                                        new XElement("Float7",
                                            new XElement("RwFlag", FloatDataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[7].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[7].Address)
                                        ),
                                        new XElement("Float8",
                                            new XElement("RwFlag", FloatDataSource[8].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[8].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[8].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[8].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[8].Address)
                                        ),
                                        new XElement("Float9",
                                            new XElement("RwFlag", FloatDataSource[9].SelectModeIndex),
                                            new XElement("ReadFunCode", FloatDataSource[9].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", FloatDataSource[9].SelectWriteFunCodeID),
                                            new XElement("DataFormat", FloatDataSource[9].SelectDataFormatID),
                                            new XElement("Address", FloatDataSource[9].Address)
                                        )
                               ),
                               new XElement("USING32Info",
                                        new XElement("USING32_0",
                                            new XElement("IsChecked", UNSIGN32DataSource[0].IsChecked),
                                            new XElement("RwFlag", UNSIGN32DataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[0].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[0].Address)
                                        ),
                                        new XElement("USING32_1",
                                            new XElement("RwFlag", UNSIGN32DataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[1].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[1].Address)
                                        ),
                                        new XElement("USING32_2",
                                            new XElement("RwFlag", UNSIGN32DataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[2].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[2].Address)
                                        ),
                                        new XElement("USING32_3",
                                            new XElement("RwFlag", UNSIGN32DataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[3].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[3].Address)
                                        ),
                                        new XElement("USING32_4",
                                            new XElement("RwFlag", UNSIGN32DataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[4].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[4].Address)
                                        ),
                                        new XElement("USING32_5",
                                            new XElement("RwFlag", UNSIGN32DataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[5].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[5].Address)
                                        ),
                                        new XElement("USING32_6",
                                            new XElement("RwFlag", UNSIGN32DataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[6].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[6].Address)
                                        ),
                                        new XElement("USING32_7",
                                            new XElement("RwFlag", UNSIGN32DataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[7].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[7].Address)
                                        ),
                                        new XElement("USING32_8",
                                            new XElement("RwFlag", UNSIGN32DataSource[8].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[8].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[8].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[8].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[8].Address)
                                        ),
                                        new XElement("USING32_9",
                                            new XElement("RwFlag", UNSIGN32DataSource[9].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN32DataSource[9].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN32DataSource[9].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN32DataSource[9].SelectDataFormatID),
                                            new XElement("Address", UNSIGN32DataSource[9].Address)
                                        )
                               ),
                               new XElement("USING16Info",
                                        new XElement("USING16_0",
                                            new XElement("IsChecked", UNSIGN16DataSource[0].IsChecked),
                                            new XElement("RwFlag", UNSIGN16DataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[0].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[0].Address)
                                        ),
                                        new XElement("USING16_1",
                                            new XElement("RwFlag", UNSIGN16DataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[1].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[1].Address)
                                        ),
                                        new XElement("USING16_2",
                                            new XElement("RwFlag", UNSIGN16DataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[2].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[2].Address)
                                        ),
                                        new XElement("USING16_3",
                                            new XElement("RwFlag", UNSIGN16DataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[3].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[3].Address)
                                        ),
                                        new XElement("USING16_4",
                                            new XElement("RwFlag", UNSIGN16DataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[4].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[4].Address)
                                        ),
                                        new XElement("USING16_5",
                                            new XElement("RwFlag", UNSIGN16DataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[5].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[5].Address)
                                        ),
                                        new XElement("USING16_6",
                                            new XElement("RwFlag", UNSIGN16DataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[6].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[6].Address)
                                        ),
                                        new XElement("USING16_7",
                                            new XElement("RwFlag", UNSIGN16DataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[7].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[7].Address)
                                        ),
                                        new XElement("USING16_8",
                                            new XElement("RwFlag", UNSIGN16DataSource[8].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[8].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[8].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[8].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[8].Address)
                                        ),
                                        new XElement("USING16_9",
                                            new XElement("RwFlag", UNSIGN16DataSource[9].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN16DataSource[9].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN16DataSource[9].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN16DataSource[9].SelectDataFormatID),
                                            new XElement("Address", UNSIGN16DataSource[9].Address)
                                        )
                               ),
                               new XElement("USING8Info",
                                        new XElement("USING8_0",
                                            new XElement("IsChecked", UNSIGN8DataSource[0].IsChecked),
                                            new XElement("RwFlag", UNSIGN8DataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[0].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[0].Address)
                                        ),
                                        new XElement("USING8_1",
                                            new XElement("RwFlag", UNSIGN8DataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[1].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[1].Address)
                                        ),
                                        new XElement("USING8_2",
                                            new XElement("RwFlag", UNSIGN8DataSource[2].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[2].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[2].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[2].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[2].Address)
                                        ),
                                        new XElement("USING8_3",
                                            new XElement("RwFlag", UNSIGN8DataSource[3].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[3].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[3].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[3].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[3].Address)
                                        ),
                                        new XElement("USING8_4",
                                            new XElement("RwFlag", UNSIGN8DataSource[4].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[4].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[4].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[4].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[4].Address)
                                        ),
                                        new XElement("USING8_5",
                                            new XElement("RwFlag", UNSIGN8DataSource[5].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[5].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[5].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[5].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[5].Address)
                                        ),
                                        new XElement("USING8_6",
                                            new XElement("RwFlag", UNSIGN8DataSource[6].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[6].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[6].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[6].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[6].Address)
                                        ),
                                        new XElement("USING8_7",
                                            new XElement("RwFlag", UNSIGN8DataSource[7].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[7].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[7].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[7].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[7].Address)
                                        ),
                                        new XElement("USING8_8",
                                            new XElement("RwFlag", UNSIGN8DataSource[8].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[8].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[8].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[8].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[8].Address)
                                        ),
                                        new XElement("USING8_9",
                                            new XElement("RwFlag", UNSIGN8DataSource[9].SelectModeIndex),
                                            new XElement("ReadFunCode", UNSIGN8DataSource[9].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", UNSIGN8DataSource[9].SelectWriteFunCodeID),
                                            new XElement("DataFormat", UNSIGN8DataSource[9].SelectDataFormatID),
                                            new XElement("Address", UNSIGN8DataSource[9].Address)
                                        )
                               ),
                               new XElement("OctetInfo",
                                        new XElement("Octet_0",
                                            new XElement("IsChecked", OctetStrDataSource[0].IsChecked),
                                            new XElement("RwFlag", OctetStrDataSource[0].SelectModeIndex),
                                            new XElement("ReadFunCode", OctetStrDataSource[0].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", OctetStrDataSource[0].SelectWriteFunCodeID),
                                            new XElement("DataFormat", OctetStrDataSource[0].SelectDataFormatID),
                                            new XElement("Address", OctetStrDataSource[0].Address)
                                        ),
                                        new XElement("Octet_1",
                                            new XElement("RwFlag", OctetStrDataSource[1].SelectModeIndex),
                                            new XElement("ReadFunCode", OctetStrDataSource[1].SelectReadFunCodeID),
                                            new XElement("WriteFunCode", OctetStrDataSource[1].SelectWriteFunCodeID),
                                            new XElement("DataFormat", OctetStrDataSource[1].SelectDataFormatID),
                                            new XElement("Address", OctetStrDataSource[1].Address)
                                        )
                               )
                           )
                       );

                // The document carries no explicit XML declaration. Whatever saves it decides the
                // encoding and the declaration that get written.
                return ffFile;
            }
            catch(Exception e)
            {
                // This is a binding path, not display text. It indexes the LangText property of
                // LanguageSource with the key Msg_CreateFileFail, so the key must match an entry
                // in that table exactly, including case.
                string resourceString = "LangText[Msg_CreateFileFail]";
                // SetBinding replaces whatever binding or value HelpInfo's Text had before, so
                // later status messages that set it also need to go through a binding or a direct
                // assignment. A binding is used instead of a plain string so the text is looked up
                // through LanguageSource and comes from that object rather than being fixed at
                // this moment. WPF does not throw when a binding path cannot be resolved. If the
                // key is missing, the help text shows the property's default instead of an error.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(resourceString) { Source = LanguageSource });
                // The log is written after the message is bound, so the user still sees the
                // failure text even if logging itself throws. An exception thrown here leaves the
                // catch block and reaches the caller instead of producing the null return below.
                WriteExceptionLog(e);
                // Always null on this path, because the assignment in the try block never
                // completed. Returning rather than rethrowing means the caller sees no exception.
                // The only signal of failure is the null result together with the help text set
                // above.
                return ffFile;
            }
        }
    }
}
