/*
 * Holds one editable row of Modbus gateway register settings and keeps its combo-box choices
 * consistent. TableType (0 to 8) picks which read/write modes are offered, the chosen mode picks
 * the read and write function code lists, and the chosen function codes pick the data format list.
 * The selection setters form a cascade: SelectModeIndex resets SelectReadFunCodeID and
 * SelectWriteFunCodeID, and each of those swaps DataFormatList and adjusts SelectDataFormatID,
 * keeping the previous format only when it still fits. TableType raises no notice and triggers
 * nothing, so it must be set before the selections for the cascade to follow the right branch.
 * Mode names are translated through the LangPack application resource, and Address is validated as
 * a 0 to 65535 integer through IDataErrorInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using MultiLang;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Bindable row model: PropertyChanged tells bound views which member changed, and the string
    /// indexer supplies IDataErrorInfo messages for the Address column.
    /// </summary>
    public class DgInfo2 : INotifyPropertyChanged, IDataErrorInfo
    {
        private string _Index;
        public string Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }


        /// <summary>
        /// Untranslated mode list cached for the current TableType; the getter overwrites it for
        /// types 0 to 8, so a list stored through the setter is only returned for other TableType
        /// values.
        /// </summary>
        private List<CBNameID> _DataModeList;
        public List<CBNameID> DataModeList
        {
            // Reading this property has side effects: it runs the SelectModeIndex setter once or
            // twice, which re-derives function code lists, IDs and data formats.
            get
            {
                // Saves the caller's mode so the temporary defaults assigned below can be undone.
                tempSelectedRWModeIndex = _SelectModeIndex;
                switch (TableType)
                {
                    case 0:
                        _DataModeList = CBDataResource.GetReadOnlyModeCbDatas();
                        // Types 0 to 3 briefly force a default mode, and each assignment runs the
                        // full SelectModeIndex cascade; e.g. for type 1, assigning 2 clears
                        // SelectReadFunCodeID to 0.
                        SelectModeIndex = 1;
                        break;
                    case 1:
                        _DataModeList = CBDataResource.GetWriteOnlyModeCbDatas();
                        SelectModeIndex = 2;
                        break;
                    case 2:
                        _DataModeList = CBDataResource.GetReadOnlyModeCbDatas();
                        SelectModeIndex = 1;
                        break;
                    case 3:
                        _DataModeList = CBDataResource.GetWriteOnlyModeCbDatas();
                        SelectModeIndex = 0;
                        break;
                    case 4:
                        _DataModeList = CBDataResource.GetAllModeCbDatas();
                        break;
                    case 5:
                        _DataModeList = CBDataResource.GetAllModeCbDatas();
                        break;
                    case 6:
                        _DataModeList = CBDataResource.GetAllModeCbDatas();
                        break;
                    case 7:
                        _DataModeList = CBDataResource.GetAllModeCbDatas();
                        break;
                    case 8:
                        _DataModeList = CBDataResource.GetAllModeCbDatas();
                        break;
                }

                // Restores the saved mode, running the setter cascade again with the caller's
                // choice; for types 4 to 8 this is the only setter run during the read.
                SelectModeIndex = tempSelectedRWModeIndex;
                // Builds fresh copies so the cached source items keep their untranslated names;
                // each read returns a new list whose Name is looked up in LangText by the source
                // name, with ID and IsEnabled copied unchanged.
                List<CBNameID> temp = new List<CBNameID>();
                // Looks up the language pack on every read; the as-cast yields null if the
                // resource is not an APLangPack, and the loop then dereferences that null.
                var AP = Application.Current.Resources["LangPack"] as APLangPack;
                foreach (var item in _DataModeList)
                {
                    var newitem = new CBNameID();

                    newitem.Name = AP.LangText[item.Name];

                    newitem.ID = item.ID;
                    newitem.IsEnabled = item.IsEnabled;
                    temp.Add(newitem);
                }
                return temp;

            }
            // Stores the list and raises a DataModeList notice, but for TableType 0 to 8 the next
            // read replaces the stored list.
            set
            {
                _DataModeList = value;
                OnPropertyChanged("DataModeList");
            }
        }

        private List<CBNameID> _ReadFuncCodeList;
       
        /// <summary>
        /// Read function code choices, replaced by the SelectModeIndex setter for TableType 4 to 8;
        /// a disabled list is used when the mode excludes reading.
        /// </summary>
        public List<CBNameID> ReadFuncCodeList
        {
            get { return _ReadFuncCodeList; }
            set
            {
                _ReadFuncCodeList = value;
                OnPropertyChanged("ReadFuncCodeList");
            }
        }



        private List<CBNameID> _WriteFuncCodeList;

        /// <summary>
        /// Write function code choices, replaced by the SelectModeIndex setter for TableType 4 to
        /// 8; a disabled list is used when the mode excludes writing.
        /// </summary>
        public List<CBNameID> WriteFuncCodeList
        {
            get { return _WriteFuncCodeList; }
            set
            {
                _WriteFuncCodeList = value;
                OnPropertyChanged("WriteFuncCodeList");
            }
        }

        private List<CBNameID> _DataFormatList;

        /// <summary>
        /// Swapped by the function code setters; SelectDataFormatID is not checked against it, so
        /// the two must be changed together, as those setters do.
        /// </summary>
        public List<CBNameID> DataFormatList
        {
            get { return _DataFormatList; }
            set
            {
                _DataFormatList = value;
                OnPropertyChanged("DataFormatList");
            }
        }


        private string _Address;

        public string Address
        {
            get { return _Address; }
            set
            {
                // An exception deriving from SystemException thrown by a PropertyChanged handler
                // is caught and dropped here, so the new value stays stored even then.
                try
                {
                    _Address = value;
                    OnPropertyChanged("Address");
                }
                catch (SystemException e)
                {
                   e.ToString();
                }
            }
        }

       
        /// <summary>
        /// Selects the branch taken by every cascading setter and the DataModeList getter; only
        /// values 0 to 8 are handled. Changing it raises no notice and re-runs nothing, so existing
        /// selections keep whatever the old type derived.
        /// </summary>
        public int TableType
        {
            get;
            set;
        }

        private int _SelectModeIndex;
        public int SelectModeIndex
        {
            get { return _SelectModeIndex; }
            // Mode index 0 enables both directions, 1 reading only (write list disabled, write ID
            // 0) and 2 writing only (read list disabled, read ID 0), as the inner switches show;
            // any other index changes nothing for types 4 to 8.
            set
            {
                // Stored before the switch because the inner switches branch on the new
                // _SelectModeIndex.
                _SelectModeIndex = value;
                OnPropertyChanged("SelectModeIndex");
                switch (TableType)
                {
                    // Types 0 and 2 only clear the write ID and types 1 and 3 only clear the read
                    // ID, whatever the mode.
                    case 0:
                        SelectWriteFunCodeID = 0;
                        break;
                    case 1:
                        SelectReadFunCodeID = 0;
                        break;
                    case 2:
                        SelectWriteFunCodeID = 0;
                        break;
                    case 3:
                        SelectReadFunCodeID = 0;
                        break;
                    case 4: //float
                        switch (_SelectModeIndex)
                        {
                            case 0:
                                ReadFuncCodeList = CBDataResource.GetFLOATReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetFLOATWriteFunCode();

                                // Keeps read ID 4 or 8 if already chosen, otherwise defaults to 4;
                                // e.g. 0 left by a write-only mode becomes 4. The read ID is set
                                // before the write ID, so the write setter runs last and its data
                                // format choice stands.
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                // Float writes allow only ID 8, so any other current write ID,
                                // including 0, becomes 8.
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;

                                break;
                            case 1:
                                ReadFuncCodeList = CBDataResource.GetFLOATReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetDisableWriteFunCode();
                                // The write ID is cleared first: ID 0 matches no case in the write
                                // setter, so DataFormatList is then re-derived only by the read ID
                                // set next.
                                SelectWriteFunCodeID = 0;
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                break;
                            case 2:
                                ReadFuncCodeList = CBDataResource.GetDisableReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetFLOATWriteFunCode();
                                // Mirror of the read-only case: read ID 0 matches no case in the
                                // read setter, so only the write ID below re-derives the data
                                // format.
                                SelectReadFunCodeID = 0;
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;
                                break;
                        }
                        break;
                    case 5: //u32
                        switch (_SelectModeIndex)
                        {
                            case 0:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN32ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN32WriteFunCode();

                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;

                                break;
                            case 1:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN32ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetDisableWriteFunCode();
                                SelectWriteFunCodeID = 0;
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                break;
                            case 2:
                                ReadFuncCodeList = CBDataResource.GetDisableReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN32WriteFunCode();
                                SelectReadFunCodeID = 0;
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;
                                break;
                        }
                        break;
                    case 6://u16
                        switch (_SelectModeIndex)
                        {
                            case 0:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN16ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN16WriteFunCode();

                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                // 16-bit values also accept write ID 2 and default to it; e.g. a
                                // current write ID of 8 stays 8, while 0 becomes 2.
                                SelectWriteFunCodeID =
                                    (2 == SelectWriteFunCodeID || 8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 2;

                                break;
                            case 1:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN16ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetDisableWriteFunCode();
                                SelectWriteFunCodeID = 0;
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;

                                break;
                            case 2:
                                ReadFuncCodeList = CBDataResource.GetDisableReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN16WriteFunCode();
                                SelectReadFunCodeID = 0;
                                SelectWriteFunCodeID =
                                    (2 == SelectWriteFunCodeID || 8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 2;
                                break;
                        }
                        break;
                    case 7://u8
                        switch (_SelectModeIndex)
                        {
                            case 0:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN8ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN8WriteFunCode();

                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                SelectWriteFunCodeID =
                                    (2 == SelectWriteFunCodeID || 8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 2;
                                break;
                            case 1:
                                ReadFuncCodeList = CBDataResource.GetUNSIGN8ReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetDisableWriteFunCode();
                                SelectWriteFunCodeID = 0;
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                break;
                            case 2:
                                ReadFuncCodeList = CBDataResource.GetDisableReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetUNSIGN8WriteFunCode();
                                SelectReadFunCodeID = 0;
                                SelectWriteFunCodeID =
                                    (2 == SelectWriteFunCodeID || 8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 2;
                                break;
                        }
                        break;
                    case 8://octet
                         // Octet replaces the cached mode list directly without a change notice;
                         // the DataModeList getter assigns this same list for type 8.
                         _DataModeList = CBDataResource.GetAllModeCbDatas();
                        switch (_SelectModeIndex)
                        {
                            case 0:
                                ReadFuncCodeList = CBDataResource.GetOCTETReadFunCode();
                                // In mode 0 octet takes the float write list, while mode 2 below
                                // uses the octet write list; both default the write ID to 8.
                                WriteFuncCodeList = CBDataResource.GetFLOATWriteFunCode();

                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;

                                break;
                            case 1:
                                ReadFuncCodeList = CBDataResource.GetOCTETReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetDisableWriteFunCode();
                                SelectWriteFunCodeID = 0;
                                SelectReadFunCodeID =
                                    (4 == SelectReadFunCodeID || 8 == SelectReadFunCodeID)
                                        ? SelectReadFunCodeID : 4;
                                break;
                            case 2:
                                ReadFuncCodeList = CBDataResource.GetDisableReadFunCode();
                                WriteFuncCodeList = CBDataResource.GetOCTETWriteFunCode();
                                SelectReadFunCodeID = 0;
                                SelectWriteFunCodeID =
                                    (8 == SelectWriteFunCodeID)
                                        ? SelectWriteFunCodeID : 8;
                                break;
                        }
                        break;

                }
            }
        }

        private int _SelectReadFunCodeID;

        public int SelectReadFunCodeID
        {
            get { return _SelectReadFunCodeID; }
            set
            {
                // Captures the format before any change so each branch can restore it when it
                // still fits the new list.
                int typetemp = 0;
                typetemp = SelectDataFormatID;
                _SelectReadFunCodeID = value;
                switch (TableType)
                {
                    case 0:
                        // Type 0 swaps in the analog input list for IDs 4 and 8 and reassigns the
                        // same format, which still raises a SelectDataFormatID notice.
                        if (4 == _SelectReadFunCodeID || 8 == _SelectReadFunCodeID)
                        {
                            DataFormatList = CBDataResource.GetAnalogInputDataFormat_3_4();
                           SelectDataFormatID = typetemp;
                        }
                        break;
                    case 2:
                        switch (_SelectReadFunCodeID)
                        {
                            // Read IDs 1 and 2 get the null format list and format 0.
                            case 1:
                            case 2:
                                DataFormatList = CBDataResource.GetNullDataFormatList();
                                SelectDataFormatID = 0;
                                break;
                            case 4:
                            case 8:
                                DataFormatList = CBDataResource.GetDigitalInputDataFormat_3_4();
                                // Keeps format 5 or 6, otherwise 5. The test reads
                                // SelectDataFormatID, which still equals typetemp here because
                                // assigning DataFormatList does not touch it.
                                SelectDataFormatID = (SelectDataFormatID != 5 && SelectDataFormatID != 6) ? 5 : typetemp;
                                break;
                        }
                        break;
                    case 4:
                        switch (_SelectReadFunCodeID)
                        {
                            case 4:
                            case 8:
                                DataFormatList = CBDataResource.GetFloatDataFormat_3_4_16();
                                // Keeps formats 1 to 4, otherwise 2; e.g. format 3 stays, 9
                                // becomes 2.
                                SelectDataFormatID = (SelectDataFormatID >= 1 && SelectDataFormatID <= 4)
                                                         ? typetemp : 2;
                                break;
                        }
                        break;

                    case 5:
                        switch (_SelectReadFunCodeID)
                        {
                            case 4:
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN32DataFormat_3_4_16();
                                // Keeps formats 9 to 12, otherwise 10; e.g. 11 stays, 2 becomes
                                // 10.
                                SelectDataFormatID = (SelectDataFormatID >= 9 && SelectDataFormatID <= 12)
                                                         ? typetemp : 10;
                                break;
                        }
                        break;
                    case 6:
                        switch (_SelectReadFunCodeID)
                        {
                            case 4:
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN16DataFormat_3_4_6_16();
                                // Keeps format 7 or 8, otherwise 8; e.g. 7 stays, 5 becomes 8.
                                SelectDataFormatID = (7 == SelectDataFormatID || 8 == SelectDataFormatID)
                                                         ? typetemp : 8;
                                break;
                        }
                        break;
                    case 7:
                        switch (_SelectReadFunCodeID)
                        {
                            case 4:
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN8DataFormat_3_4_6_16();
                                // Keeps format 5 or 6, otherwise 5; e.g. 6 stays, 8 becomes 5.
                                SelectDataFormatID = (5 == SelectDataFormatID || 6 == SelectDataFormatID)
                                                         ? typetemp : 5;
                                break;
                        }
                        break;
                    case 8:
                        // Like types 4 to 7, octet reacts to read IDs 4 and 8.
                        if (4 == _SelectReadFunCodeID || 8 == _SelectReadFunCodeID)
                        {
                            DataFormatList = CBDataResource.GetOctetDataFormat_3_4_16();
                            SelectDataFormatID = (7 == SelectDataFormatID || 8 == SelectDataFormatID)
                                                     ? typetemp : 8;
                        }
                        break;
                }
                // Raised after the cascade, so listeners receive the format list and format
                // notices before this one; IDs that match no branch are only stored and announced.
                OnPropertyChanged("SelectReadFunCodeID");
            }

        }
        /// <summary>
        /// Scratch slot used by the DataModeList getter to hold the mode across its temporary
        /// reset.
        /// </summary>
        private int tempSelectedRWModeIndex
        {
            get;
            set;
        }

        private int _SelectWriteFunCodeID;

        public int SelectWriteFunCodeID
        {
            get { return _SelectWriteFunCodeID; }
            set
            {
                // Unlike the read setter, this stores the ID before capturing the format; the
                // result is the same because only SelectDataFormatID is captured.
                _SelectWriteFunCodeID = value;
                int typetemp = 0;
                typetemp = SelectDataFormatID;
                switch (TableType)
                {
                    case 1:
                        switch (_SelectWriteFunCodeID)
                        {
                            case 2:
                                DataFormatList = CBDataResource.GetAnalogOutputDataFormat_6();
                                // Write ID 2 keeps formats 5 to 8 or 13 to 16, otherwise 5; e.g.
                                // 14 stays, 9 becomes 5.
                                SelectDataFormatID =
                                    (SelectDataFormatID >= 5 && SelectDataFormatID <= 8)
                                        || (SelectDataFormatID >= 13 && SelectDataFormatID <= 16)
                                        ? typetemp : 5;
                                break;
                            case 8:
                                DataFormatList = CBDataResource.GetAnalogOutputDataFormat_16();
                                // Write ID 8 restores the captured format without a range check.
                                SelectDataFormatID = typetemp;
                                break;
                        }
                        break;
                    case 3:
                        switch (_SelectWriteFunCodeID)
                        {
                            case 1:
                            case 4:
                                // Write IDs 1 and 4 get the null format list and format 0.
                                DataFormatList = CBDataResource.GetNullDataFormatList();
                                SelectDataFormatID = 0;
                                break;
                            case 2:
                            case 8:
                                DataFormatList = CBDataResource.GetDigitalOutputDataFormat_6_16();
                                // Keeps format 5 or 6, otherwise 5.
                                SelectDataFormatID = (SelectDataFormatID != 5 && SelectDataFormatID != 6) ? 5 : typetemp;
                                break;
                        }
                        break;
                    case 4:
                        switch (_SelectWriteFunCodeID)
                        {
                            // Float reacts only to write ID 8, the only nonzero write ID its mode
                            // branches choose.
                            case 8:
                                DataFormatList = CBDataResource.GetFloatDataFormat_3_4_16();
                                SelectDataFormatID = (SelectDataFormatID >= 1 && SelectDataFormatID <= 4)
                                                         ? typetemp : 2;
                                break;
                        }
                        break;
                    case 5:
                        switch (_SelectWriteFunCodeID)
                        {
                            // Like float, u32 reacts only to write ID 8.
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN32DataFormat_3_4_16();
                                SelectDataFormatID = (SelectDataFormatID >= 9 && SelectDataFormatID <= 12)
                                                         ? typetemp : 10;
                                break;
                        }
                        break;
                    case 6:
                        switch (_SelectWriteFunCodeID)
                        {
                            case 2:
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN16DataFormat_3_4_6_16();
                                // Reassigning the captured value raises an extra
                                // SelectDataFormatID notice; the next line then keeps 7 or 8,
                                // otherwise 8.
                                SelectDataFormatID = typetemp;
                                SelectDataFormatID = (7 == SelectDataFormatID || 8 == SelectDataFormatID)
                                                         ? typetemp : 8;
                                break;
                        }
                        break;
                    case 7:
                        switch (_SelectWriteFunCodeID)
                        {
                            case 2:
                            case 8:
                                DataFormatList = CBDataResource.GetUNSIGN8DataFormat_3_4_6_16();
                                // Keeps format 5 or 6, otherwise 5.
                                SelectDataFormatID = (5 == SelectDataFormatID || 6 == SelectDataFormatID)
                                                         ? typetemp : 5;
                                break;
                        }
                        break;
                    case 8:
                        switch (_SelectWriteFunCodeID)
                        {
                            case 2:
                            case 8:
                                DataFormatList = CBDataResource.GetOctetDataFormat_3_4_16();
                                // Same pattern as type 6: an extra notice, then 7 or 8 is kept,
                                // otherwise 8.
                                SelectDataFormatID = typetemp;
                                SelectDataFormatID = (7 == SelectDataFormatID || 8 == SelectDataFormatID)
                                                         ? typetemp : 8;
                                break;
                        }
                        break;
                }
                // Raised last, after the data format cascade has finished.
                OnPropertyChanged("SelectWriteFunCodeID");
            }
        }

        private int tempSelectedDataFormat
        {
            get;
            set;
        }

        private int tempSelectedDataFormatID
        {
            get;
            set;
        }

        private int _SelectDataFormatID;

        public int SelectDataFormatID
        {
            get { return _SelectDataFormatID; }
            set
            {
                // Accepts any value without a range check; the function code setters are what keep
                // it matching DataFormatList.
                _SelectDataFormatID = value;
                OnPropertyChanged("SelectDataFormatID");
            }
        }

        private bool _IsChecked;

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Stored without a PropertyChanged notice, so bound views are not told when code
                // changes it.
                _IsChecked = value;
            }
        }

        private bool _RowIsEnabled;

        public bool RowIsEnabled
        {
            get { return _RowIsEnabled; }
            set
            {
                _RowIsEnabled = value;
                OnPropertyChanged("RowIsEnabled");
            }
        }

        private int _SelectDataFormat;

        /// <summary>
        /// Independent of SelectDataFormatID; the cascades only ever set SelectDataFormatID.
        /// </summary>
        public int SelectDataFormat
        {
            get { return _SelectDataFormat; }
            set
            {
                _SelectDataFormat = value;
                OnPropertyChanged("SelectDataFormat");
            }
        }
        public string Error
        {
            // Returns the message left by the last indexer call: null before any validation, then
            // empty or the Address message. It is not recomputed here.
            get
            {
                return _err;
            }
        }
        private string _err;
        /// <summary>
        /// Only the Address column is validated; any other column name yields an empty message and
        /// also clears Error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string msg = "";

                if (columnName == "Address")
                {
                    if (String.IsNullOrEmpty(this.Address))
                        msg = "名称不能为空";
                    else
                    {
                        try
                        {
                            // UInt16.Parse throws FormatException for non-numbers and
                            // OverflowException outside 0 to 65535 (e.g. 70000 or -1); both derive
                            // from SystemException and land in the catch, while 502 parses and
                            // leaves msg empty.
                            UInt16 address = UInt16.Parse(this.Address);
                        }
                        catch (SystemException er)
                        {
                            er.ToString();
                            // The dialog opens on every failing query, so a binding that validates
                            // again shows it again.
                            MessageBox.Show("请输入0~65535");
                            msg = "名称不能为空";
                        }
                    }
                }
                // Saved so Error reports the latest result.
                _err = msg;
                return _err;
            }
        }

        private string _CheckTips;

        public string CheckTips
        {
            get { return _CheckTips; }
            set
            {
                _CheckTips = value;
                OnPropertyChanged("CheckTips");
            }
        }

        

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public so code outside the class can raise notices; with no subscribers it does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private List<CBNameID> _SelectedList;

        /// <summary>
        /// Plain bindable list; none of the cascades read or set it.
        /// </summary>
        public List<CBNameID> SelectedList
        {
            get { return _SelectedList; }
            set
            {
                _SelectedList = value;
                OnPropertyChanged("SelectedList");
            }
        }

        private int _SelectReadFuncCodeIndex;

        /// <summary>
        /// Index properties are separate from the ID properties; the cascades neither read nor set
        /// them.
        /// </summary>
        public int SelectReadFuncCodeIndex
        {
            get { return _SelectReadFuncCodeIndex; }
            set
            {
                _SelectReadFuncCodeIndex = value;
                OnPropertyChanged("SelectReadFuncCodeIndex");
            }
        }

        private int _SelectWriteFuncCodeIndex;

        public int SelectWriteFuncCodeIndex
        {
            get { return _SelectWriteFuncCodeIndex; }
            set
            {
                _SelectWriteFuncCodeIndex = value;
                OnPropertyChanged("SelectWriteFuncCodeIndex");
            }
        }
        public Dictionary<string,object> _items { get; set; }

        private string _FuncCodeType;
        /// <summary>
        /// Stores the text and raises a FuncCodeType notice; nothing here derives it from the
        /// function code IDs.
        /// </summary>
        public string FuncCodeType
        {
            get { return _FuncCodeType; }
            set { _FuncCodeType = value; OnPropertyChanged("FuncCodeType"); }
        }

    }



    
}
