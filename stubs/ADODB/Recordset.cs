// Stand-in for ADODB (Microsoft ActiveX Data Objects), the COM library that the library's recordset
// code is written against. There is no COM here and no registry serves ADODB, so this assembly keeps
// only what that code calls: a disconnected client-side recordset held in memory, opened with no
// source and no connection, with ADO's own enum values and its conversion of a value to the type of
// the field it is assigned to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ADODB
{
    public enum DataTypeEnum
    {
        adInteger = 3,
        adDouble = 5,
        adCurrency = 6,
        adDate = 7,
        adDecimal = 14,
        adVarChar = 200
    }

    [Flags]
    public enum FieldAttributeEnum
    {
        adFldUnspecified = -1,
        adFldIsNullable = 0x20,
        adFldMayBeNull = 0x40
    }

    public enum CursorTypeEnum
    {
        adOpenUnspecified = -1
    }

    public enum LockTypeEnum
    {
        adLockUnspecified = -1
    }

    /// <summary>
    /// Rows live in memory. AddNew appends a row of DBNull values and makes it current, so a row that
    /// was added is kept whether or not Update is called before the next AddNew or move.
    /// </summary>
    public class Recordset
    {
        private readonly List<object[]> _rows = new List<object[]>();
        private int _position = -1;
        private bool _open;

        public Recordset()
        {
            Fields = new Fields(this);
        }

        public Fields Fields { get; }

        public int RecordCount => _rows.Count;

        public bool BOF => _rows.Count == 0 || _position < 0;

        public bool EOF => _rows.Count == 0 || _position >= _rows.Count;

        /// <summary>
        /// Only the disconnected form is kept: with no source and no connection the recordset opens
        /// empty, with the fields appended so far.
        /// </summary>
        public void Open([Optional] object Source, [Optional] object ActiveConnection,
            CursorTypeEnum CursorType = CursorTypeEnum.adOpenUnspecified,
            LockTypeEnum LockType = LockTypeEnum.adLockUnspecified, int Options = -1)
        {
            if (!(Source == null || Source is Missing) || !(ActiveConnection == null || ActiveConnection is Missing))
            {
                throw new NotSupportedException("This ADODB stand-in has no provider: open it with no source and no connection.");
            }
            _open = true;
        }

        public void AddNew([Optional] object FieldList, [Optional] object Values)
        {
            RequireOpen();
            object[] row = new object[Fields.Count];
            for (int i = 0; i < row.Length; i++)
            {
                row[i] = DBNull.Value;
            }
            _rows.Add(row);
            _position = _rows.Count - 1;
        }

        /// <summary>
        /// Field values are written into the row as they are assigned, so there is nothing left to
        /// save here.
        /// </summary>
        public void Update([Optional] object Fields, [Optional] object Values)
        {
            RequireOpen();
        }

        public void MoveFirst()
        {
            RequireOpen();
            if (_rows.Count == 0)
            {
                throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
            }
            _position = 0;
        }

        public void MoveNext()
        {
            if (EOF)
            {
                throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
            }
            _position++;
        }

        internal bool IsOpen => _open;

        internal object[] CurrentRow
        {
            get
            {
                if (BOF || EOF)
                {
                    throw new COMException("Either BOF or EOF is True, or the current record has been deleted.");
                }
                return _rows[_position];
            }
        }

        private void RequireOpen()
        {
            if (!_open)
            {
                throw new COMException("Operation is not allowed when the object is closed.");
            }
        }
    }

    public class Fields
    {
        private readonly Recordset _recordset;
        private readonly List<Field> _fields = new List<Field>();

        internal Fields(Recordset recordset)
        {
            _recordset = recordset;
        }

        public int Count => _fields.Count;

        /// <summary>
        /// A string finds a field by name in any letter case, as in ADO; any other index is a
        /// position.
        /// </summary>
        public Field this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name == null)
                {
                    return _fields[Convert.ToInt32(Index)];
                }
                Field field = _fields.Find(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase));
                if (field == null)
                {
                    throw new IndexOutOfRangeException("Item cannot be found in the collection corresponding to the requested name or ordinal: " + name);
                }
                return field;
            }
        }

        public void Append(string Name, DataTypeEnum Type, int DefinedSize = 0,
            FieldAttributeEnum Attrib = FieldAttributeEnum.adFldUnspecified, object FieldValue = null)
        {
            if (_recordset.IsOpen)
            {
                throw new COMException("Operation is not allowed in this context: fields are appended before Open.");
            }
            _fields.Add(new Field(_recordset, _fields.Count, Name, Type));
        }
    }

    public class Field
    {
        private readonly Recordset _recordset;
        private readonly int _ordinal;
        private readonly DataTypeEnum _type;

        internal Field(Recordset recordset, int ordinal, string name, DataTypeEnum type)
        {
            _recordset = recordset;
            _ordinal = ordinal;
            _type = type;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// Digits kept after the point by an adDecimal field.
        /// </summary>
        public byte NumericScale { get; set; }

        /// <summary>
        /// Reads the current row's value, DBNull where it was never set. An assigned value becomes
        /// the field's type as ADO converts it (text is parsed in the current culture); null and
        /// DBNull store DBNull, and text that does not convert throws.
        /// </summary>
        public dynamic Value
        {
            get
            {
                return _recordset.CurrentRow[_ordinal];
            }
            set
            {
                _recordset.CurrentRow[_ordinal] = ToFieldType((object)value);
            }
        }

        private object ToFieldType(object value)
        {
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            switch (_type)
            {
                case DataTypeEnum.adInteger:
                    return value is string ? Convert.ToInt32(Convert.ToDecimal(value, culture)) : Convert.ToInt32(value, culture);
                case DataTypeEnum.adDouble:
                    return Convert.ToDouble(value, culture);
                case DataTypeEnum.adCurrency:
                    return Math.Round(Convert.ToDecimal(value, culture), 4);
                case DataTypeEnum.adDecimal:
                    return Math.Round(Convert.ToDecimal(value, culture), NumericScale);
                case DataTypeEnum.adDate:
                    return Convert.ToDateTime(value, culture);
                default:
                    return Convert.ToString(value, culture);
            }
        }
    }
}
