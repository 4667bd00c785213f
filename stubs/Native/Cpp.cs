// Opaque types of the C++ runtime and standard library (std) named by the decompiled native parts; declared,
// not run.

struct _Container_base0 { }
struct _Container_proxy { }
struct _Zero_then_variadic_args_t { }
struct __std_exception_data { }
struct _s__ThrowInfo { }
struct forward_iterator_tag { }
namespace std
{
    struct _Container_base0 { }
    struct _Container_base12 { }
    struct _Container_proxy { }
    struct _Equal_allocators { }
    struct _Exact_args_t { }
    struct _Facet_base { }
    struct _Fake_allocator { }
    struct _Lockit { }
    struct _One_then_variadic_args_t { }
    struct _Ref_count_base { }
    struct _Value_init_tag { }
    struct _Zero_then_variadic_args_t { }
    struct ios_base { }
    struct locale
    {
        internal struct _Locimp { }
        internal struct facet { }
        internal struct id { }
    }
}
struct type_info { }
