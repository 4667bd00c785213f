// Opaque types of the C++ runtime and standard library (std) named by the decompiled native parts; declared,
// not run.

public struct _Container_base0 { }
public struct _Container_proxy { }
public struct _Zero_then_variadic_args_t { }
public struct __std_exception_data { }
public struct _s__ThrowInfo { }
public struct forward_iterator_tag { }
namespace std
{
    public struct _Container_base0 { }
    public struct _Container_base12 { }
    public struct _Container_proxy { }
    public struct _Equal_allocators { }
    public struct _Exact_args_t { }
    public struct _Facet_base { }
    public struct _Fake_allocator { }
    public struct _Lockit { }
    public struct _One_then_variadic_args_t { }
    public struct _Ref_count_base { }
    public struct _Value_init_tag { }
    public struct _Zero_then_variadic_args_t { }
    public struct ios_base { }
    public struct locale
    {
        internal struct _Locimp { }
        internal struct facet { }
        internal struct id { }
    }
}
public struct type_info { }
