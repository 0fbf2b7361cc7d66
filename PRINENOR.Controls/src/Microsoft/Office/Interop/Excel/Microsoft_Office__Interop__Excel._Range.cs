/*
 * Declares the part of the Excel Range dispatch interface this code calls: autofit, border access,
 * cell indexing, whole-column access, row number and special-cell selection. Each member is
 * reached through IDispatch by its DispId.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	[ComImport]
	[TypeIdentifier("00020846-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.Range")]
	[Guid("00020846-0000-0000-C000-000000000046")]
	[InterfaceType(2)]
	public interface Range : IEnumerable
	{
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(237)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object AutoFit();

		[DispId(435)]
		Borders Borders
		{
			[DispId(435)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// DispId 0 makes this the default member. Both indexes are optional VARIANTs, so
		/// Range[row, column] returns the cell at that position relative to the range's top-left
		/// cell.
		/// </summary>
		[DispId(0)]
		[IndexerName("_Default")]
		object this[[Optional][In][MarshalAs(UnmanagedType.Struct)] object RowIndex, [Optional][In][MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[DispId(0)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[param: Optional]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;
		}

		[DispId(246)]
		Range EntireColumn
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(246)]
			get;
		}

		[DispId(257)]
		int Row
		{
			[DispId(257)]
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			get;
		}

		/// <summary>
		/// Value is optional and may be omitted. The result is the subset of cells in this range
		/// that match the given XlCellType.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(410)]
		[return: MarshalAs(UnmanagedType.Interface)]
		Range SpecialCells([In] XlCellType Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Value);
	}
}
