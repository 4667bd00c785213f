/*
 * Thin unsafe helpers that treat each wrapper struct as one 64-bit slot at offset 0, holding a
 * window, font, DC, image list, thunk or node pointer, and read it with *(long*) to pass to the
 * matching Win32 call. Setters write a handle into that slot and return the same pointer so the
 * result can be used in one expression. Destroyers clear the slot only after the release succeeds.
 * A second group sizes and allocates element and node arrays: blocks of 4096 bytes or more go
 * through rmj, smaller ones through new, and 40-byte node blocks are freed with sized delete. The
 * remaining helpers are identity returns, casts and tuple cells that store argument pointers
 * rather than values, so the pointees must outlive the cells.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Reports whether the first 8 bytes of the cell are non-zero; the second argument is never
	/// read. IsNullPointer below is its exact negation, so for any cell exactly one of the two
	/// returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNonNullPointer(global::std.PointerCell* _Left, void* unused)
	{
		int num;
		if (*(long*)_Left == 0)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		return num != 0;
	}

	/// <summary>
	/// Returns its argument unchanged and writes nothing. The same holds for every other Return...
	/// method in the class, and their extra parameters are ignored.
	/// </summary>
	internal unsafe static global::Object** ReturnObjectPtrPtr(global::Object** _Arg)
	{
		return _Arg;
	}

	internal unsafe static long* ReturnLongPtr(long* _Arg)
	{
		return _Arg;
	}

	internal unsafe static global::std.ElementPointer* ReturnElementPtr(global::std.ElementPointer* _Arg)
	{
		return _Arg;
	}

	internal unsafe static global::std.PointerCell* ReturnPointerCell(global::std.PointerCell* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNullPointer(global::std.PointerCell* _Left, void* unused)
	{
		return (*(long*)_Left == 0) ? true : false;
	}

	/// <summary>
	/// Swaps two pane pointers through 64-bit reads and writes, keeping the left value in a local
	/// so it survives the first store. With _Left = A and _Right = B the result is _Left = B,
	/// _Right = A; passing the same slot twice leaves it unchanged.
	/// </summary>
	internal unsafe static void SwapPanes(global::WTLDOCK.CLayoutMgrBaseImpl.Pane** _Left, global::WTLDOCK.CLayoutMgrBaseImpl.Pane** _Right)
	{
		global::WTLDOCK.CLayoutMgrBaseImpl.Pane* pane = (global::WTLDOCK.CLayoutMgrBaseImpl.Pane*)(*(long*)_Left);
		*(long*)_Left = *(long*)_Right;
		*(long*)_Right = (long)pane;
	}

	internal unsafe static global::std.ValueSlot* ReturnValueSlot(global::std.ValueSlot* _Val)
	{
		return _Val;
	}

	internal unsafe static global::std.ValueSlot* ReturnValueSlotCopy(global::std.ValueSlot* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Frees exactly one 40-byte block with sized delete, whatever the allocator argument. This
	/// matches an AllocateNodeArray call with a count of 1, which sizes each node at 40 bytes and,
	/// being under 4096 bytes, comes from new.
	/// </summary>
	internal unsafe static void FreeNodeBlock(global::std.NodeAllocator3* _Al, global::std.NodeBlock3* _Ptr)
	{
		void* ptr = _Ptr;
		delete(ptr, 40uL);
	}

	/// <summary>
	/// Reads the buffer pointer from the first 8 bytes and calls she only when it is non-zero, so
	/// an empty buffer is skipped; the field itself is not modified.
	/// </summary>
	internal unsafe static void FreeBufferIfAllocated(global::std.BufferHandle* _Myvec)
	{
		ulong num = (ulong)(*(long*)_Myvec);
		if (num != 0)
		{
			she(num);
		}
	}

	/// <summary>
	/// Setters of this shape write the pointer or handle into the first 8 bytes of _Myres and
	/// return _Myres. The earlier value is overwritten, not released, so the caller remains
	/// responsible for any handle held before.
	/// </summary>
	internal unsafe static global::std.PaneHandle* SetPanePointer(global::std.PaneHandle* _Myres, global::WTLDOCK.CLayoutMgrBaseImpl.Pane* _Ptr_)
	{
		*(long*)_Myres = (long)_Ptr_;
		return _Myres;
	}

	internal unsafe static global::std.PaneItemHandle* SetPaneItemPointer(global::std.PaneItemHandle* _Myres, global::WTLDOCK.CLayoutMgrBaseImpl.PaneItem* _Ptr_)
	{
		*(long*)_Myres = (long)_Ptr_;
		return _Myres;
	}

	internal unsafe static global::WTL.WindowHandleHolder* SetWindowHandle2(global::WTL.WindowHandleHolder* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	/// <summary>
	/// The limit equals ulong.MaxValue / 4 (2^62 - 1). A request above it reaches ser before sxf;
	/// one at or below it is passed to sxf unchanged.
	/// </summary>
	internal unsafe static void ReserveCapacity(global::std.TreeNode* _Myvec, ulong _Newcapacity)
	{
		if (_Newcapacity > 4611686018427387903uL)
		{
			ser();
		}
		sxf(_Myvec, _Newcapacity);
	}

	/// <summary>
	/// Forwards to syn with the vector reinterpreted as its SizeTracker; the value-init tag
	/// argument is never read.
	/// </summary>
	internal unsafe static int* ConstructIntRange(global::std.TreeNode* _Myvec, int* _Dest, ulong _Count, global::std._Value_init_tag valueInitTag)
	{
		return syn(_Dest, _Count, (global::std.SizeTracker*)_Myvec);
	}

	/// <summary>
	/// Reads the first 8 bytes of the handle as a PaneBase pointer, so a zero slot yields null.
	/// </summary>
	internal unsafe static global::WTLDOCK.CLayoutMgrBaseImpl.PaneBase* GetPaneBase(global::std.PaneBaseHandle* _Myvec)
	{
		return (global::WTLDOCK.CLayoutMgrBaseImpl.PaneBase*)(*(long*)_Myvec);
	}

	/// <summary>
	/// CopyRange and CopyRangeReturningEnd make the same syo call with the gate reinterpreted as
	/// the element allocator. Only the second hands back syo's result, and CopyRangeTagged likewise
	/// ignores its tag.
	/// </summary>
	internal unsafe static void CopyRange(global::std.SignalGate* _Myvec, global::std.ElementPointer* _First, global::std.ElementPointer* _Last, global::std.ElementPointer* _Dest)
	{
		syo(_First, _Last, _Dest, (global::std.ElementAllocator2*)_Myvec);
	}

	internal unsafe static global::std.ElementPointer* CopyRangeReturningEnd(global::std.SignalGate* _Myvec, global::std.ElementPointer* _First, global::std.ElementPointer* _Last, global::std.ElementPointer* _Dest)
	{
		return syo(_First, _Last, _Dest, (global::std.ElementAllocator2*)_Myvec);
	}

	/// <summary>
	/// 1152921504606846975 is 2^60 - 1, or ulong.MaxValue / 16. Because AllocateElements sizes each
	/// element at 16 bytes, this is the largest count whose byte size still fits in 64 bits;
	/// MaxAllocatorSize returns the same figure.
	/// </summary>
	internal unsafe static ulong MaxElementCount(global::std.SignalGate* _Myvec)
	{
		return 1152921504606846975uL;
	}

	/// <summary>
	/// A count above the maximum calls rmw first; otherwise the byte size picks the route. 3
	/// elements give 48 bytes and go to new, 300 give 4800 bytes and reach the 4096 threshold so go
	/// to rmj, and 0 gives a null pointer with no call at all.
	/// </summary>
	internal unsafe static global::std.ElementPointer* AllocateElements(global::std.ElementAllocator2* _Myvec, ulong _Count)
	{
		if (_Count > 1152921504606846975uL)
		{
			rmw();
		}
		ulong byteCount = _Count * 16uL;
		void* ptr;
		if (byteCount >= 4096uL)
		{
			ptr = rmj(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}
		return (global::std.ElementPointer*)ptr;
	}

	internal unsafe static global::std.ElementAllocator2* ReturnElementAllocator(global::std.ElementAllocator2* _Myvec)
	{
		return _Myvec;
	}

	/// <summary>
	/// Reinterprets the list as its head node at the same address; no field is read.
	/// CastToNodeHeadFromList does the same for ListHeadA.
	/// </summary>
	internal unsafe static global::std.NodeHead* CastToNodeHead(global::std.NodeList* _Myvec)
	{
		return (global::std.NodeHead*)_Myvec;
	}

	/// <summary>
	/// Returns _Tmp and never reads the list.
	/// </summary>
	internal unsafe static global::std.NodeHead* ReturnNodeHead(global::std.NodeList* _Myvec, global::std.NodeHead* _Tmp)
	{
		return _Tmp;
	}

	internal unsafe static global::WTL.WindowHandleCell* SetWindowHandleCell(global::WTL.WindowHandleCell* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	/// <summary>
	/// Empty body, so calling it any number of times has no effect on the object; NoOpReleaseB and
	/// the other NoOp helpers are the same.
	/// </summary>
	internal unsafe static void NoOpReleaseA(global::std.ReleasableA* _Myvec)
	{
	}

	internal unsafe static void NoOpReleaseB(global::std.ReleasableB* _Myvec)
	{
	}

	/// <summary>
	/// Reinterprets the gate as the element allocator at the same address, the same cast the copy
	/// helpers make inline.
	/// </summary>
	internal unsafe static global::std.ElementAllocator2* CastToElementAllocator(global::std.SignalGate* gate)
	{
		return (global::std.ElementAllocator2*)gate;
	}

	internal unsafe static void CopyRangeTagged(global::std.SignalGate* _Myvec, global::std.ElementPointer* _First, global::std.ElementPointer* _Last, global::std.ElementPointer* _Dest, global::std.lu tag)
	{
		syo(_First, _Last, _Dest, (global::std.ElementAllocator2*)_Myvec);
	}

	internal unsafe static ulong MaxAllocatorSize(global::std.ElementAllocator2* allocator)
	{
		return 1152921504606846975uL;
	}

	internal unsafe static global::std.NodeHead* CastToNodeHeadFromList(global::std.ListHeadA* _Myvec)
	{
		return (global::std.NodeHead*)_Myvec;
	}

	internal unsafe static global::std.ElementAllocator2* CastToElementAllocatorShared(global::std.SharedAllocatorA* allocator)
	{
		return (global::std.ElementAllocator2*)allocator;
	}

	/// <summary>
	/// Returns the element's own address as an untyped pointer without reading it.
	/// </summary>
	internal unsafe static void* RawAddressOfElement(global::std.ElementPointer* _It)
	{
		return _It;
	}

	internal unsafe static global::Dispatch.ConfigPageNode* ReturnConfigPageNode(global::Dispatch.ConfigPageNode* _Item)
	{
		return _Item;
	}

	internal unsafe static global::OnAir.ConfigPage** ReturnConfigPagePtrPtr(global::OnAir.ConfigPage** _Tid)
	{
		return _Tid;
	}

	internal unsafe static global::std.TupleArgA* ReturnTupleArgA(global::std.TupleArgA* arg)
	{
		return arg;
	}

	internal unsafe static global::std.TupleArgB* ReturnTupleArgB(global::std.TupleArgB* arg)
	{
		return arg;
	}

	internal unsafe static global::std.FunctorA* ReturnFunctorA(global::std.FunctorA* functor)
	{
		return functor;
	}

	internal unsafe static global::Dispatch.ConfigPageValue* ReturnConfigPageValue(global::Dispatch.ConfigPageValue* _Item)
	{
		return _Item;
	}

	internal unsafe static global::std.FunctorB* ReturnFunctorB(global::std.FunctorB* functor)
	{
		return functor;
	}

	internal unsafe static global::std.SizeTracker* ReturnVectorAllocator(global::std.SizeTracker* allocator)
	{
		return allocator;
	}

	internal unsafe static global::std.NodeAllocator3* ReturnNodeAllocator(global::std.NodeAllocator3* _Al)
	{
		return _Al;
	}

	/// <summary>
	/// Same body as FreeNodeBlock: one 40-byte sized delete, with the allocator unused.
	/// </summary>
	internal unsafe static void DeallocateNodes(global::std.NodeAllocator3* _Al, global::std.NodeBlock3* _Ptr)
	{
		void* ptr = _Ptr;
		delete(ptr, 40uL);
	}

	internal unsafe static global::std.NodePointerCell* ReturnNodePointerCell(global::std.NodePointerCell* cell)
	{
		return cell;
	}

	internal unsafe static global::WTLDOCK.CLayoutMgrBaseImpl.Pane** ReturnPanePtrPtr(global::WTLDOCK.CLayoutMgrBaseImpl.Pane** pane)
	{
		return pane;
	}

	/// <summary>
	/// Stores *_New_val into *_Val and returns the old *_Val, leaving *_New_val untouched. With
	/// *_Val = A and *_New_val = B it returns A and leaves *_Val = B.
	/// </summary>
	internal unsafe static global::std.NodeBlock3* ExchangeNodePointer(global::std.NodeBlock3** _Val, global::std.NodeBlock3** _New_val)
	{
		long num = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (global::std.NodeBlock3*)num;
	}

	internal unsafe static global::std.NodePointerHolder** ReturnNodePointerHolderPtr(global::std.NodePointerHolder** _Val)
	{
		return _Val;
	}

	internal unsafe static void NoOpDeallocateHolder(global::std.NodeAllocator3* allocator, global::std.NodePointerHolder** _Ptr)
	{
	}

	/// <summary>
	/// Loads the element pointer stored at *_It, one level of indirection deeper than the identity
	/// helpers.
	/// </summary>
	internal unsafe static global::std.ElementPointer* DereferenceElementPointer(global::std.ElementPointer** _It)
	{
		return (global::std.ElementPointer*)(*(long*)_It);
	}

	/// <summary>
	/// Frees one 40-byte block only when _Dealloc is true; with false the memory is left to the
	/// caller. DeleteNodeIfRequestedB behaves identically.
	/// </summary>
	internal unsafe static void DeleteNodeIfRequested(global::std.NodeDeleterA* _Val, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			void* ptr = _Val;
			delete(ptr, 40uL);
		}
	}

	internal unsafe static void DeleteNodeIfRequestedB(global::std.NodeDeleterB* _Val, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			void* ptr = _Val;
			delete(ptr, 40uL);
		}
	}

	/// <summary>
	/// The limit 461168601842738790 is ulong.MaxValue / 40 rounded down, so _Count * 40 cannot
	/// wrap. 100 nodes need 4000 bytes and go to new, 103 need 4120 and go to rmj, and 0 returns
	/// null.
	/// </summary>
	internal unsafe static global::std.NodeBlock3* AllocateNodeArray(global::std.NodeAllocator3* _Al, ulong _Count)
	{
		if (_Count > 461168601842738790uL)
		{
			rmw();
		}
		ulong byteCount = _Count * 40uL;
		void* ptr;
		if (byteCount >= 4096uL)
		{
			ptr = rmj(byteCount);
		}
		else if (byteCount != 0)
		{
			ptr = @new(byteCount);
		}
		else
		{
			ptr = null;
		}
		return (global::std.NodeBlock3*)ptr;
	}

	/// <summary>
	/// Returns true without reading the functor; IsAlwaysTrueFunctorB does the same.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAlwaysTrueFunctorA(global::std.FunctorA* functor)
	{
		return true;
	}

	internal unsafe static global::std.FunctorA* ReturnFunctorACopy(global::std.FunctorA* functor)
	{
		return functor;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAlwaysTrueFunctorB(global::std.FunctorB* functor)
	{
		return true;
	}

	internal unsafe static global::std.FunctorB* ReturnFunctorBCopy(global::std.FunctorB* functor)
	{
		return functor;
	}

	internal unsafe static global::std.NodeBlock3** ReturnNodeBlockPtrPtr(global::std.NodeBlock3** node)
	{
		return node;
	}

	internal unsafe static global::std.NodeHead* ReturnNodeHeadPtr(global::std.NodeHead* head)
	{
		return head;
	}

	internal unsafe static global::std._One_then_variadic_args_t* ReturnOneThenVariadicTag(global::std._One_then_variadic_args_t* tag)
	{
		return tag;
	}

	internal unsafe static void NoOpDestroyNodePtr(global::std.NodeBlock3** _Obj)
	{
	}

	/// <summary>
	/// Copies the 64-bit pointer from source into _Obj and leaves source unchanged;
	/// AssignNodePointerAlt and AssignNodePointerHolder do the same.
	/// </summary>
	internal unsafe static void AssignNodePointer(global::std.NodeBlock3** _Obj, global::std.NodeBlock3** source)
	{
		*(long*)_Obj = *(long*)source;
	}

	/// <summary>
	/// Same exchange as ExchangeNodePointer, except the new value is read from an untyped slot.
	/// </summary>
	internal unsafe static global::std.NodeBlock3* ExchangeNodeVoidPointer(global::std.NodeBlock3** _Val, void** _New_val)
	{
		long num = *(long*)_Val;
		*(long*)_Val = *(long*)_New_val;
		return (global::std.NodeBlock3*)num;
	}

	internal unsafe static global::std.FunctorB* ReturnFunctorBHandle(global::std.FunctorB* functor)
	{
		return functor;
	}

	/// <summary>
	/// The functor constructors and their Alt copies forward unchanged to tbp or tbo; the A form
	/// also passes the bool flag pointer through.
	/// </summary>
	internal unsafe static void ConstructFunctorBFromObject(global::std.FunctorB* functor, global::Object** target)
	{
		tbp(functor, target);
	}

	internal unsafe static global::std.FunctorA* ReturnFunctorAHandle(global::std.FunctorA* functor)
	{
		return functor;
	}

	internal unsafe static void ConstructFunctorAFromObject(global::std.FunctorA* functor, global::Object** target, bool* flag)
	{
		tbo(functor, target, flag);
	}

	internal unsafe static global::std.CallableA* ReturnCallableA(global::std.CallableA* _Alty)
	{
		return _Alty;
	}

	internal unsafe static global::std.CallableB* ReturnCallableB(global::std.CallableB* callable)
	{
		return callable;
	}

	internal unsafe static void AssignNodePointerAlt(global::std.NodeBlock3** _Obj, global::std.NodeBlock3** source)
	{
		*(long*)_Obj = *(long*)source;
	}

	/// <summary>
	/// Reads the first 8 bytes of the list and passes them to tce together with the list itself,
	/// reinterpreted as its node allocator. Both tag parameters are ignored, so
	/// CopyNodeFromHolderAlt makes exactly the same call.
	/// </summary>
	internal unsafe static global::std.NodeBlock3* CopyNodeFromHolder(global::std.NodeList* list, global::std.NodePointerHolder** _Val, global::std.NodeList._Copy_tag copyTag, global::std.lu tag)
	{
		long num = *(long*)list;
		return tce((global::std.NodeAllocator3*)list, num, _Val);
	}

	internal unsafe static global::std.NodeBlock3** ReturnNodeBlockPtrPtrCopy(global::std.NodeBlock3** node)
	{
		return node;
	}

	internal unsafe static void* RawAddressOfNodePtr(global::std.NodeBlock3** _It)
	{
		return _It;
	}

	internal unsafe static global::std.NodeBlock3** ReturnNodeBlockPtrPtrAlt(global::std.NodeBlock3** node)
	{
		return node;
	}

	internal unsafe static global::std.ElementPointer* ReturnElementPointerCopy(global::std.ElementPointer* element)
	{
		return element;
	}

	internal unsafe static void ConstructFunctorBFromObjectAlt(global::std.FunctorB* functor, global::Object** target)
	{
		tbp(functor, target);
	}

	internal unsafe static global::std.FunctorB* ReturnFunctorBHandleAlt(global::std.FunctorB* functor)
	{
		return functor;
	}

	internal unsafe static void ConstructFunctorAFromObjectAlt(global::std.FunctorA* functor, global::Object** target, bool* flag)
	{
		tbo(functor, target, flag);
	}

	internal unsafe static global::std.FunctorA* ReturnFunctorAHandleAlt(global::std.FunctorA* functor)
	{
		return functor;
	}

	/// <summary>
	/// ArgsHolder helpers return _Myres without writing to it and ignore every other argument, so
	/// the holder keeps whatever its memory already held.
	/// </summary>
	internal unsafe static global::std.ArgsHolderA* ReturnArgsHolderA(global::std.ArgsHolderA* _Myres, global::std._Exact_args_t exactArgs, global::std.TupleArgA* _This_arg)
	{
		return _Myres;
	}

	/// <summary>
	/// Copies the ConfigPage pointer stored at *_Arg, not _Arg itself. This is one level deeper
	/// than AssignObjectToObjectCell, which stores the address it is given.
	/// </summary>
	internal unsafe static global::std.ArgsCellA* AssignConfigPageToArgsCell(global::std.ArgsCellA* _Myres, global::OnAir.ConfigPage** _Arg)
	{
		*(long*)_Myres = *(long*)_Arg;
		return _Myres;
	}

	internal unsafe static global::std.ArgsHolderB* ReturnArgsHolderB(global::std.ArgsHolderB* _Myres, global::std._Exact_args_t exactArgs, global::std.TupleArgA* _This_arg, global::std.TupleArgB* rest)
	{
		return _Myres;
	}

	internal unsafe static void* RawAddressOfNodePointerHolder(global::std.NodePointerHolder** _It)
	{
		return _It;
	}

	internal unsafe static global::std.NodeBlock3* CopyNodeFromHolderAlt(global::std.NodeList* _Myvec, global::std.NodePointerHolder** _Val)
	{
		long num = *(long*)_Myvec;
		return tce((global::std.NodeAllocator3*)_Myvec, num, _Val);
	}

	internal unsafe static global::Dispatch.ConfigPageValue* CastToConfigPageValue(global::std.yl* _Myvec)
	{
		return (global::Dispatch.ConfigPageValue*)_Myvec;
	}

	internal unsafe static global::Dispatch.ConfigPageNode* CastToConfigPageNode(global::std.ym* _Myvec)
	{
		return (global::Dispatch.ConfigPageNode*)_Myvec;
	}

	/// <summary>
	/// Stores the address _Item0 itself, so the cell refers to the caller's slot. That slot must
	/// stay alive for as long as the cell is read back through ReadObjectFromObjectCell or
	/// ReadObjectCellTuple.
	/// </summary>
	internal unsafe static global::std.ObjectCell* AssignObjectToObjectCell(global::std.ObjectCell* _Myres, global::Object** _Item0)
	{
		*(long*)_Myres = (long)_Item0;
		return _Myres;
	}

	internal unsafe static global::std.ArgsHolderC* ReturnArgsHolderC(global::std.ArgsHolderC* _Myres, global::std.TupleArgA* _Arg)
	{
		return _Myres;
	}

	internal unsafe static global::std.ArgsHolderD* ReturnArgsHolderD(global::std.ArgsHolderD* _Myres, global::std._Exact_args_t exactArgs, global::std.TupleArgB* _This_arg)
	{
		return _Myres;
	}

	internal unsafe static global::std.NodePointerHolder** ReturnNodePointerHolderPtrCopy(global::std.NodePointerHolder** _Arg)
	{
		return _Arg;
	}

	internal unsafe static global::std.BoolCell* ReturnBoolCell(global::std.BoolCell* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns _Tid and ignores the cell; the Alt and ObjectCell variants do the same.
	/// </summary>
	internal unsafe static global::OnAir.ConfigPage** ReturnConfigPageFromBoolCell(global::OnAir.ConfigPage** _Tid, global::std.BoolCell* _Ut)
	{
		return _Tid;
	}

	internal unsafe static global::std.TupleArgB* CastToTupleArgB(global::std.TupleHolderA* _Tuple)
	{
		return (global::std.TupleArgB*)_Tuple;
	}

	/// <summary>
	/// Reads back the bool pointer that a BoolCell keeps in its first 8 bytes; the tuple argument
	/// is not read. It pairs with the AssignBool... helpers, which store that pointer.
	/// </summary>
	internal unsafe static bool* ReadBoolFromBoolCell(global::std.TupleArgB* _Tid, global::std.BoolCell* _Ut)
	{
		return (bool*)(*(long*)_Ut);
	}

	internal unsafe static global::std.ObjectCell* ReturnObjectCell(global::std.ObjectCell* _Arg)
	{
		return _Arg;
	}

	internal unsafe static global::OnAir.ConfigPage** ReturnConfigPageFromObjectCell(global::OnAir.ConfigPage** _Tid, global::std.ObjectCell* _Ut)
	{
		return _Tid;
	}

	internal unsafe static global::std.TupleArgA* CastToTupleArgA(global::std.TupleHolderB* _Tuple)
	{
		return (global::std.TupleArgA*)_Tuple;
	}

	internal unsafe static global::Object** ReadObjectFromObjectCell(global::std.TupleArgA* _Tid, global::std.ObjectCell* _Ut)
	{
		return (global::Object**)(*(long*)_Ut);
	}

	internal unsafe static global::std.ObjectCell* AssignObjectToObjectCellAlt(global::std.ObjectCell* _Myres, global::Object** _This_arg)
	{
		*(long*)_Myres = (long)_This_arg;
		return _Myres;
	}

	internal unsafe static global::std.ArgsHolderE* ReturnArgsHolderE(global::std.ArgsHolderE* _Myres, global::std.TupleArgB* _Arg)
	{
		return _Myres;
	}

	internal unsafe static void AssignNodePointerHolder(global::std.NodeAllocator3* allocator, global::std.NodePointerHolder** _Ptr, global::std.NodePointerHolder** source)
	{
		*(long*)_Ptr = *(long*)source;
	}

	internal unsafe static global::OnAir.ConfigPage** ReturnConfigPageFromBoolCellAlt(global::OnAir.ConfigPage** _Tid, global::std.BoolCell* cell)
	{
		return _Tid;
	}

	internal unsafe static bool* ReadBoolFromBoolCellAlt(global::std.TupleArgB* arg, global::std.BoolCell* _Ut)
	{
		return (bool*)(*(long*)_Ut);
	}

	internal unsafe static global::OnAir.ConfigPage** ReturnConfigPageFromObjectCellAlt(global::OnAir.ConfigPage** _Tid, global::std.ObjectCell* cell)
	{
		return _Tid;
	}

	internal unsafe static global::Object** ReadObjectFromObjectCellAlt(global::std.TupleArgA* arg, global::std.ObjectCell* _Ut)
	{
		return (global::Object**)(*(long*)_Ut);
	}

	internal unsafe static global::std.ObjectCell* AssignObjectToObjectCellTagged(global::std.ObjectCell* _Myres, global::std._Exact_args_t exactArgs, global::Object** _This_arg)
	{
		*(long*)_Myres = (long)_This_arg;
		return _Myres;
	}

	/// <summary>
	/// Same read as ReadBoolFromBoolCell, without the unused tuple parameter.
	/// </summary>
	internal unsafe static bool* ReadBoolCellTuple(global::std.BoolCell* _Tuple)
	{
		return (bool*)(*(long*)_Tuple);
	}

	internal unsafe static global::Object** ReadObjectCellTuple(global::std.ObjectCell* _Tuple)
	{
		return (global::Object**)(*(long*)_Tuple);
	}

	/// <summary>
	/// Stores the address of the bool, not its value, so later reads see any change made through
	/// _This_arg; the exact-args tag is ignored.
	/// </summary>
	internal unsafe static global::std.BoolCellA* AssignBoolToBoolCellA(global::std.BoolCellA* _Myres, global::std._Exact_args_t exactArgs, bool* _This_arg)
	{
		*(long*)_Myres = (long)_This_arg;
		return _Myres;
	}

	internal unsafe static global::std.ObjectCellA* AssignObjectToObjectCellA(global::std.ObjectCellA* _Myres, global::Object** _Arg)
	{
		*(long*)_Myres = (long)_Arg;
		return _Myres;
	}

	internal unsafe static global::std.BoolCellB* AssignBoolToBoolCellB(global::std.BoolCellB* _Myres, bool* _Arg)
	{
		*(long*)_Myres = (long)_Arg;
		return _Myres;
	}

	/// <summary>
	/// Empty body; the window handle is not stored anywhere.
	/// </summary>
	internal unsafe static void NoOpSetThunkWindow(global::ATL.CacheBase* cache, global::HWND__* hWnd)
	{
	}

	/// <summary>
	/// Allocates the thunk data only when the first 8 bytes are zero, and reuses it on later calls.
	/// If allocation yields null, that null is stored and 0 is returned with nothing initialized,
	/// so the next call tries to allocate again. Otherwise AtlThunk_InitData binds proc and pThis
	/// and 1 is returned; GetThunkCodeAddress depends on this having succeeded.
	/// </summary>
	internal unsafe static int InitThunkData(global::ATL.CDynamicStdCallThunk2* _This, ulong proc, void* pThis)
	{
		if (*(long*)_This == 0)
		{
			global::AtlThunkData_t* ptr = AtlThunk_AllocateData();
			*(long*)_This = (long)ptr;
			if (ptr == null)
			{
				return 0;
			}
		}
		AtlThunk_InitData(*(global::AtlThunkData_t**)_This, proc, pThis);
		return 1;
	}

	internal unsafe static void* GetWinModuleData(global::ATL.CAtlWinModule* _This)
	{
		return tdv((global::ATL._ATL_WIN_MODULE70*)_This);
	}

	/// <summary>
	/// _SizeInChars counts destination characters including the terminating null, as wcscpy_s
	/// requires. The error code wcscpy_s returns, zero on success, goes to ThrowOnErrorCode.
	/// </summary>
	internal unsafe static void CopyStringSafe(char* _Dst, ulong _SizeInChars, char* _Src)
	{
		ThrowOnErrorCode(wcscpy_s(_Dst, _SizeInChars, _Src));
	}

	internal unsafe static int GetDlgControlId(global::ATL.CWindow* _This)
	{
		return GetDlgCtrlID(*(global::HWND__**)_This);
	}

	internal unsafe static int GetObject(void* h, int c, void* pv)
	{
		return GetObjectW(h, c, pv);
	}

	/// <summary>
	/// GetObjectW is given a fixed size of 92 bytes, so pLogFont must have room for that many. It
	/// returns the number of bytes written, or 0 on failure.
	/// </summary>
	internal unsafe static int GetLogFontObject(global::WTL.GdiFontHolder* _This, global::tagLOGFONTW* pLogFont)
	{
		return GetObjectW(*(void**)_This, 92, pLogFont);
	}

	/// <summary>
	/// The stored handle is cleared only when DeleteObject succeeds; on failure it stays in place.
	/// DeleteObject's result is returned either way.
	/// </summary>
	internal unsafe static int DeleteGdiObject(global::WTL.GdiFontHolder* _This)
	{
		int num = DeleteObject(*(void**)_This);
		if (num != 0)
		{
			*(long*)_This = 0;
		}
		return num;
	}

	internal unsafe static void NoOpGdiObjectRelease(global::WTL.GdiFontHolder* _This)
	{
	}

	internal unsafe static global::WTL.GdiFontHolder* SetFontHandle(global::WTL.GdiFontHolder* _This, global::HFONT__* hFont)
	{
		*(long*)_This = (long)hFont;
		return _This;
	}

	/// <summary>
	/// Both version checks ask for major 6, minor 0, service pack 0, so they always return the same
	/// answer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsWindowsVistaOrGreater()
	{
		return IsWindowsVersionOrGreater(6, 0, 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CheckVistaVersion()
	{
		return IsWindowsVersionOrGreater(6, 0, 0);
	}

	/// <summary>
	/// Chooses the size from the version check: 72 when IsWindowsVersionOrGreater(6, 0, 0) is true,
	/// 64 otherwise. The check runs on every call.
	/// </summary>
	internal static uint GetDefaultToolInfoSize()
	{
		uint num = 72u;
		uint num2;
		if (IsWindowsVersionOrGreater(6, 0, 0))
		{
			num2 = num;
		}
		else
		{
			num2 = 64u;
		}
		num = num2;
		return num;
	}

	/// <summary>
	/// Forwards every argument to teo for _Myres and returns _Myres.
	/// </summary>
	internal unsafe static global::WTL.CToolInfo* InitToolInfo(global::WTL.CToolInfo* _Myres, uint nFlags, global::HWND__* hWnd, ulong nIDTool, global::tagRECT* lpRect, char* lpstrText, long lUserParam)
	{
		teo(_Myres, nFlags, hWnd, nIDTool, lpRect, lpstrText, lUserParam);
		return _Myres;
	}

	/// <summary>
	/// Returns the structure's own address as a 64-bit integer; no field is read.
	/// </summary>
	internal unsafe static long GetToolInfoHandle(global::WTL.CToolInfo* toolInfo)
	{
		return (long)toolInfo;
	}

	/// <summary>
	/// Sent synchronously, so the window has handled the request when this returns; bActivate
	/// travels as wParam and lParam is 0.
	/// </summary>
	internal unsafe static void ActivateWindow(global::WTL.ActivationWindow* _This, int bActivate)
	{
		SendMessageW(*(global::HWND__**)_This, 1025u, (ulong)bActivate, 0L);
	}

	internal unsafe static int GetWindowTextValue(global::ATL.CWindow* _This, char* lpszStringBuf, int nMaxCount)
	{
		return GetWindowTextW(*(global::HWND__**)_This, lpszStringBuf, nMaxCount);
	}

	internal unsafe static int GetWindowTextLength(global::ATL.CWindow* _This)
	{
		return GetWindowTextLengthW(*(global::HWND__**)_This);
	}

	/// <summary>
	/// Reads the style word (index -16) and computes (old &amp; ~dwRemove) | dwAdd, so a bit that
	/// is both removed and added ends up set. For example, old 0b1010 with remove 0b0010 and add
	/// 0b0100 gives 0b1100. If nothing changes, it returns 0 without writing.
	/// </summary>
	internal unsafe static int ModifyWindowStyle(global::ATL.CWindow* _This, uint dwRemove, uint dwAdd, uint nFlags)
	{
		uint num = (uint)GetWindowLongW(*(global::HWND__**)_This, -16);
		uint num2 = (~dwRemove & num) | dwAdd;
		if (num == num2)
		{
			return 0;
		}
		SetWindowLongW(*(global::HWND__**)_This, -16, (int)num2);
		// When nFlags is non-zero, SetWindowPos is called with 23 OR-ed in. That sets bits 1, 2, 4
		// and 16, the Win32 SWP no-size, no-move, no-z-order and no-activate flags, so the window
		// keeps its place and size.
		if (nFlags != 0U)
		{
			SetWindowPos(*(global::HWND__**)_This, null, 0, 0, 0, 0, nFlags | 23U);
		}
		return 1;
	}

	internal unsafe static int DrawTextInRect(global::WTL.DcHolder* _This, char* lpstrText, int cchText, global::tagRECT* lpRect, uint uFormat)
	{
		return DrawTextW(*(global::HDC__**)_This, lpstrText, cchText, lpRect, uFormat);
	}

	/// <summary>
	/// Returns the font that was selected into the DC before; selecting it back restores the DC.
	/// </summary>
	internal unsafe static global::HFONT__* SelectFontIntoDc(global::WTL.DcHolder* _This, global::HFONT__* hFont)
	{
		return (global::HFONT__*)SelectObject(*(global::HDC__**)_This, (void*)hFont);
	}

	internal unsafe static int FillRectWithBrush(global::WTL.DeviceContextHandle* _This, global::tagRECT* lpRect, global::HBRUSH__* hBrush)
	{
		return FillRect(*(global::HDC__**)_This, lpRect, hBrush);
	}

	internal unsafe static global::WTL.CPropertyPageWindow* SetPropertyPageHandle(global::WTL.CPropertyPageWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	internal unsafe static global::WTL.CAeroWizardPageWindow* SetAeroWizardPageHandle(global::WTL.CAeroWizardPageWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	/// <summary>
	/// The enter, leave and delete wrappers always return 0, because the Win32 calls they make
	/// return no result.
	/// </summary>
	internal unsafe static int LeaveCriticalSectionOrZero(global::ATL.CComCriticalSection* _This)
	{
		LeaveCriticalSection((global::_RTL_CRITICAL_SECTION*)_This);
		return 0;
	}

	internal unsafe static int EnterCriticalSectionOrZero(global::ATL.CComCriticalSection* _This)
	{
		EnterCriticalSection((global::_RTL_CRITICAL_SECTION*)_This);
		return 0;
	}

	internal unsafe static void InitWinModuleWindow(global::ATL.CAtlWinModule* _This, global::ATL._AtlCreateWndData* pData, void* pObject)
	{
		tfm((global::ATL._ATL_WIN_MODULE70*)_This, pData, pObject);
	}

	/// <summary>
	/// Returns 0 on success. If abgt reports 0, the last Win32 error becomes the result. A value
	/// that is zero or negative as int passes through unchanged, while a positive code keeps its
	/// low 16 bits and gets 0x80070000 OR-ed in, the HRESULT_FROM_WIN32 mapping; for example, error
	/// 8 becomes 0x80070008.
	/// </summary>
	internal unsafe static int TryEnterCriticalSectionHr(global::ATL.CComCriticalSection* _This)
	{
		int num = 0;
		if (abgt((global::_RTL_CRITICAL_SECTION*)_This, 0U, 0U) == 0)
		{
			uint num2 = GetLastError();
			uint num3;
			if ((int)num2 <= 0)
			{
				num3 = num2;
			}
			else
			{
				num3 = (num2 & 65535U) | 2147942400U;
			}
			num = (int)num3;
		}
		return num;
	}

	internal unsafe static void NoOpCriticalSectionRelease(global::ATL.CComCriticalSection* _This)
	{
	}

	internal unsafe static void ReleaseAtlWindowData(global::ATL.AtlWindowDataHolder* _This)
	{
		tfz(_This);
	}

	internal unsafe static int DeleteCriticalSectionOrZero(global::ATL.CComCriticalSection* _This)
	{
		DeleteCriticalSection((global::_RTL_CRITICAL_SECTION*)_This);
		return 0;
	}

	/// <summary>
	/// Clears the handle only after DestroyWindow succeeds; on failure it returns 0 and keeps the
	/// handle.
	/// </summary>
	internal unsafe static int DestroyWindowHandle(global::ATL.CWindow* _This)
	{
		if (DestroyWindow(*(global::HWND__**)_This) == 0)
		{
			return 0;
		}
		*(long*)_This = 0;
		return 1;
	}

	/// <summary>
	/// The message pointer goes as lParam in a synchronous send, so lpMsg only has to stay valid
	/// for the duration of this call.
	/// </summary>
	internal unsafe static void SendMessageToActivation(global::WTL.ActivationWindow* _This, global::tagMSG* lpMsg)
	{
		SendMessageW(*(global::HWND__**)_This, 1031u, 0UL, (long)lpMsg);
	}

	internal unsafe static global::WTL.DcHolder* SetDcHandle(global::WTL.DcHolder* _This, global::HDC__* hDC)
	{
		*(long*)_This = (long)hDC;
		return _This;
	}

	/// <summary>
	/// Detaches the DC: it returns the stored handle and zeroes the field, leaving the caller
	/// responsible for the handle.
	/// </summary>
	internal unsafe static global::HDC__* ReleaseDcHandle(global::WTL.DcHolder* _This)
	{
		long num = *(long*)_This;
		*(long*)_This = 0;
		return (global::HDC__*)num;
	}

	/// <summary>
	/// Zeroes the field before calling DeleteDC, so the holder is empty even if deletion fails. A
	/// zero handle skips the call, and DeleteDC's result is discarded.
	/// </summary>
	internal unsafe static void DeleteDcIfValid(global::WTL.DcHolder* _This)
	{
		ulong num = (ulong)(*(long*)_This);
		if (num != 0)
		{
			ulong num2 = num;
			*(long*)_This = 0;
			DeleteDC((global::HDC__*)num2);
		}
	}

	internal unsafe static global::WTL.DeviceContextHandle* SetPaintDcHandle(global::WTL.DeviceContextHandle* _This, global::HDC__* hDC)
	{
		*(long*)_This = (long)hDC;
		return _This;
	}

	internal unsafe static int InvalidateWindowRect(global::ATL.CWindow* _This, global::tagRECT* lpRect, int bErase)
	{
		return InvalidateRect(*(global::HWND__**)_This, lpRect, bErase);
	}

	internal unsafe static global::HWND__* SetWindowCapture(global::ATL.CWindow* _This)
	{
		return SetCapture(*(global::HWND__**)_This);
	}

	internal unsafe static global::HWND__* SetWindowFocus(global::ATL.CWindow* _This)
	{
		return SetFocus(*(global::HWND__**)_This);
	}

	internal unsafe static int ConvertToClientPoint(global::ATL.CWindow* _This, global::tagPOINT* lpPoint)
	{
		return ScreenToClient(*(global::HWND__**)_This, lpPoint);
	}

	internal unsafe static int UpdateWindowNow(global::ATL.CWindow* _This)
	{
		return UpdateWindow(*(global::HWND__**)_This);
	}

	internal unsafe static long SendWindowMessage(global::ATL.CWindow* _This, uint message, ulong wParam, long lParam)
	{
		return SendMessageW(*(global::HWND__**)_This, message, wParam, lParam);
	}

	internal unsafe static void ResetAtlState()
	{
		qtn();
	}

	internal unsafe static global::ATL.CMessageMap* ReturnMessageMapPtr(global::ATL.CMessageMap* messageMap)
	{
		return messageMap;
	}

	internal unsafe static global::ATL.CDynamicStdCallThunk2* ClearThunkPointer(global::ATL.CDynamicStdCallThunk2* _Myres)
	{
		*(long*)_Myres = 0;
		return _Myres;
	}

	/// <summary>
	/// Follows the memmove_s rules. A zero _SourceSize returns 0 before any pointer check, so null
	/// pointers are accepted in that case. A null destination or source gives 22 (EINVAL), and a
	/// destination smaller than the source gives 34 (ERANGE); each sets errno and calls
	/// _invalid_parameter_noinfo first. Because memmove is used, overlapping ranges copy correctly.
	/// Moving 10 bytes into a 16-byte buffer returns 0; into an 8-byte buffer it returns 34.
	/// </summary>
	internal unsafe static int SafeMemoryMove(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
	{
		if (_SourceSize == 0L)
		{
			return 0;
		}
		if (_Destination == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_Source == null)
		{
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22;
		}
		if (_DestinationSize < _SourceSize)
		{
			*_errno() = 34;
			_invalid_parameter_noinfo();
			return 34;
		}
		memmove(_Destination, _Source, _SourceSize);
		return 0;
	}

	internal unsafe static global::WTL.ActivationWindow* SetActivationHandle(global::WTL.ActivationWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	internal unsafe static int CompareString(uint Locale, uint dwCmpFlags, char* lpString1, int cchCount1, char* lpString2, int cchCount2)
	{
		return CompareStringW(Locale, dwCmpFlags, lpString1, cchCount1, lpString2, cchCount2);
	}

	internal unsafe static int GetWindowRectOf(global::ATL.CWindow* _This, global::tagRECT* lpRect)
	{
		return GetWindowRect(*(global::HWND__**)_This, lpRect);
	}

	/// <summary>
	/// Raises the exception with an argument count of 0 and a null argument array.
	/// </summary>
	internal unsafe static void RaiseExceptionCode(uint dwExceptionCode, uint dwExceptionFlags)
	{
		RaiseException(dwExceptionCode, dwExceptionFlags, 0U, null);
	}

	/// <summary>
	/// Does nothing when the stored thunk data pointer is zero.
	/// </summary>
	internal unsafe static void FreeThunkData(global::ATL.CDynamicStdCallThunk2* _This)
	{
		ulong num = (ulong)(*(long*)_This);
		if (num != 0)
		{
			AtlThunk_FreeData((global::AtlThunkData_t*)num);
		}
	}

	/// <summary>
	/// Toolbar helpers send synchronously and narrow SendMessageW's 64-bit result to int. Any
	/// button or string pointer only needs to stay valid for the call.
	/// </summary>
	internal unsafe static int InsertToolbarButton(global::WTL.ToolbarWindow* _This, int nIndex, global::_TBBUTTON* lpButton)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1091u, (ulong)nIndex, (long)lpButton);
	}

	internal unsafe static int DeleteToolbarButton(global::WTL.ToolbarWindow* _This, int nIndex)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1046u, (ulong)nIndex, 0L);
	}

	internal unsafe static int AddToolbarStrings(global::WTL.ToolbarWindow* _This, char* lpszStrings)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1101u, 0UL, (long)lpszStrings);
	}

	internal unsafe static int GetToolbarButton(global::WTL.ToolbarWindow* _This, int nIndex, global::_TBBUTTON* lpButton)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1047u, (ulong)nIndex, (long)lpButton);
	}

	internal unsafe static int GetToolbarButtonInfo(global::WTL.ToolbarWindow* _This, uint nID)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1049u, nID, 0L);
	}

	/// <summary>
	/// The page ID travels in lParam with wParam 0, and the result is narrowed to int.
	/// </summary>
	internal unsafe static int SelectPropertyPage(global::WTL.CPropertySheetWindow* _This, int nPageID)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1138u, 0UL, nPageID);
	}

	/// <summary>
	/// Posted rather than sent, so this returns before the frame handles the message. dwStates goes
	/// in wParam and dwButtons in lParam, the reverse of the parameter order; PostWizardButtons and
	/// both Parent variants use the same order.
	/// </summary>
	internal unsafe static void SetWizardButtons(global::WTL.CAeroWizardFrameWindow* _This, uint dwButtons, uint dwStates)
	{
		PostMessageW(*(global::HWND__**)_This, 1163u, dwStates, dwButtons);
	}

	/// <summary>
	/// Targets the page's parent, looked up with GetParent at call time rather than read from a
	/// stored handle.
	/// </summary>
	internal unsafe static void SetParentWizardButtons(global::WTL.CAeroWizardPageWindow* _This, uint dwButtons, uint dwStates)
	{
		PostMessageW(GetParent(*(global::HWND__**)_This), 1163u, dwStates, dwButtons);
	}

	internal unsafe static int EnableWindowState(global::ATL.CWindow* _This, int bEnable)
	{
		return EnableWindow(*(global::HWND__**)_This, bEnable);
	}

	/// <summary>
	/// Sent synchronously with the text pointer in lParam, so lpszText only needs to stay valid
	/// until this returns.
	/// </summary>
	internal unsafe static void SetWizardFinishText(global::WTL.CAeroWizardFrameWindow* _This, char* lpszText)
	{
		SendMessageW(*(global::HWND__**)_This, 1161u, 0UL, (long)lpszText);
	}

	internal unsafe static void SetParentWizardFinishText(global::WTL.CAeroWizardPageWindow* _This, char* lpszText)
	{
		SendMessageW(GetParent(*(global::HWND__**)_This), 1161u, 0UL, (long)lpszText);
	}

	internal unsafe static void PostWizardButtons(global::WTL.CAeroWizardFrameWindow* _This, uint dwButtons, uint dwStates)
	{
		PostMessageW(*(global::HWND__**)_This, 1162u, dwStates, dwButtons);
	}

	internal unsafe static global::WTL.CPropertySheetWindow* SetPropertySheetHandle(global::WTL.CPropertySheetWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	internal unsafe static global::WTL.CAeroWizardFrameWindow* SetAeroWizardFrameHandle(global::WTL.CAeroWizardFrameWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	/// <summary>
	/// Writes the page's current parent handle into _Myres; it is zero when GetParent finds no
	/// parent.
	/// </summary>
	internal unsafe static global::WTL.CAeroWizardFrameWindow* GetParentWizardFrame(global::WTL.CAeroWizardPageWindow* _This, global::WTL.CAeroWizardFrameWindow* _Myres)
	{
		*(long*)_Myres = (long)GetParent(*(global::HWND__**)_This);
		return _Myres;
	}

	internal unsafe static void PostParentWizardButtons(global::WTL.CAeroWizardPageWindow* _This, uint dwButtons, uint dwStates)
	{
		PostMessageW(GetParent(*(global::HWND__**)_This), 1162u, dwStates, dwButtons);
	}

	internal unsafe static int SetWindowTextValue(global::ATL.CWindow* _This, char* lpszString)
	{
		return SetWindowTextW(*(global::HWND__**)_This, lpszString);
	}

	/// <summary>
	/// Converts the stored thunk data pointer to its code address, so it needs a prior successful
	/// InitThunkData.
	/// </summary>
	internal unsafe static void* GetThunkCodeAddress(global::ATL.CDynamicStdCallThunk2* _This)
	{
		return (void*)AtlThunk_DataToCode(*(global::AtlThunkData_t**)_This);
	}

	internal unsafe static int IsWindowValid(global::ATL.CWindow* _This)
	{
		return IsWindow(*(global::HWND__**)_This);
	}

	internal unsafe static int ShowWindowState(global::ATL.CWindow* _This, int nCmdShow)
	{
		return ShowWindow(*(global::HWND__**)_This, nCmdShow);
	}

	internal unsafe static void AutoSizeToolbar(global::WTL.ToolbarWindow* _This)
	{
		SendMessageW(*(global::HWND__**)_This, 1057u, 0UL, 0L);
	}

	internal unsafe static int AddToolbarButtons(global::WTL.ToolbarWindow* _This, int nNumButtons, global::_TBBUTTON* lpButtons)
	{
		return (int)SendMessageW(*(global::HWND__**)_This, 1092u, (ulong)nNumButtons, (long)lpButtons);
	}

	internal unsafe static void SetToolbarButtonSize(global::WTL.ToolbarWindow* _This, int nSize)
	{
		SendMessageW(*(global::HWND__**)_This, 1054u, (ulong)nSize, 0L);
	}

	internal unsafe static global::WTL.ImageListHolder* SetImageListHandle(global::WTL.ImageListHolder* _Myres, global::_IMAGELIST* hImageList)
	{
		*(long*)_Myres = (long)hImageList;
		return _Myres;
	}

	/// <summary>
	/// Returns 0 without calling ImageList_Destroy when no list is held. Otherwise it clears the
	/// field only if destruction succeeds, and returns that result.
	/// </summary>
	internal unsafe static int DestroyImageList(global::WTL.ImageListHolder* _This)
	{
		ulong num = (ulong)(*(long*)_This);
		int num2;
		if (num == 0)
		{
			num2 = 0;
			return num2;
		}
		int num3 = ImageList_Destroy((global::_IMAGELIST*)num);
		if (num3 != 0)
		{
			*(long*)_This = 0;
		}
		num2 = num3;
		return num2;
	}

	internal unsafe static void NoOpImageListRelease(global::WTL.ImageListHolder* _This)
	{
	}

	/// <summary>
	/// Keeps only the low 16 bits of nID and zero-extends them into the pointer-sized slot, the
	/// MAKEINTRESOURCE form; for example, 0x12345 becomes 0x2345. SetMenuIdValue, by contrast,
	/// stores all 32 bits.
	/// </summary>
	internal unsafe static global::ATL._U_STRINGorID* SetStringOrIdFromId(global::ATL._U_STRINGorID* _Myres, uint nID)
	{
		*(ulong*)_Myres = (uint)(ushort)nID;
		return _Myres;
	}

	/// <summary>
	/// The font handle travels as wParam, and bRedraw is truncated to its low 16 bits as lParam. So
	/// 1 requests a redraw, while 0x10000 arrives as 0.
	/// </summary>
	internal unsafe static void SetWindowFont(global::ATL.CWindow* _This, global::HFONT__* hFont, int bRedraw)
	{
		SendMessageW(*(global::HWND__**)_This, 48u, (ulong)hFont, (uint)(ushort)bRedraw);
	}

	internal unsafe static global::ATL._U_RECT* SetRectPointer(global::ATL._U_RECT* _Myres, global::tagRECT* rc)
	{
		*(long*)_Myres = (long)rc;
		return _Myres;
	}

	/// <summary>
	/// Stores nID zero-extended to 64 bits, with no 16-bit truncation.
	/// </summary>
	internal unsafe static global::ATL._U_MENUorID* SetMenuIdValue(global::ATL._U_MENUorID* _Myres, uint nID)
	{
		*(ulong*)_Myres = nID;
		return _Myres;
	}

	internal unsafe static global::ATL._U_MENUorID* SetMenuHandleValue(global::ATL._U_MENUorID* _Myres, global::HMENU__* hMenu)
	{
		*(long*)_Myres = (long)hMenu;
		return _Myres;
	}

	internal unsafe static global::ATL._U_RECT* SetRectPointerValue(global::ATL._U_RECT* _Myres, global::tagRECT* lpRect)
	{
		*(long*)_Myres = (long)lpRect;
		return _Myres;
	}

	internal unsafe static global::WTL.ToolbarWindow* SetToolbarHandle(global::WTL.ToolbarWindow* _Myres, global::HWND__* hWnd)
	{
		*(long*)_Myres = (long)hWnd;
		return _Myres;
	}

	internal unsafe static global::ATL._U_STRINGorID* SetStringFromText(global::ATL._U_STRINGorID* _Myres, char* lpString)
	{
		*(long*)_Myres = (long)lpString;
		return _Myres;
	}

	internal unsafe static int SetWindowPosition(global::ATL.CWindow* _This, global::HWND__* hWndInsertAfter, int x, int y, int cx, int cy, uint nFlags)
	{
		return SetWindowPos(*(global::HWND__**)_This, hWndInsertAfter, x, y, cx, cy, nFlags);
	}

	/// <summary>
	/// Writes the child control's handle into _Myres. When no control has nID, GetDlgItem returns
	/// null and that null is stored.
	/// </summary>
	internal unsafe static global::ATL.CWindow* GetDlgItemWindow(global::ATL.CWindow* _This, global::ATL.CWindow* _Myres, int nID)
	{
		*(long*)_Myres = (long)GetDlgItem(*(global::HWND__**)_This, nID);
		return _Myres;
	}

	internal unsafe static long SendMessage(global::HWND__* hWnd, uint Msg, ulong wParam, long lParam)
	{
		return SendMessageW(hWnd, Msg, wParam, lParam);
	}

	/// <summary>
	/// Writes left, top, right and bottom exactly as given, without reordering, so a reversed pair
	/// stays reversed.
	/// </summary>
	internal unsafe static void SetRectBounds(global::CRect* _This, int x1, int y1, int x2, int y2)
	{
		SetRect((global::tagRECT*)_This, x1, y1, x2, y2);
	}

	/// <summary>
	/// Adds x to left and right and y to top and bottom, so width and height stay the same.
	/// </summary>
	internal unsafe static void OffsetRectBounds(global::CRect* _This, int x, int y)
	{
		OffsetRect((global::tagRECT*)_This, x, y);
	}
}
