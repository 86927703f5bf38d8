using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

// 有关程序集的常规信息通过下列属性集
// 控制。更改这些属性值可修改
// 与程序集关联的信息。
[assembly: AssemblyTitle("WCATSWPF")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Microsoft")]
[assembly: AssemblyProduct("WCATSWPF")]
[assembly: AssemblyCopyright("Copyright © Microsoft 2007")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// 将 ComVisible 设置为 false 使此程序集中的类型
// 对 COM 组件不可见。  如果需要从 COM 访问此程序集中的类型，
// 则将该类型上的 ComVisible 属性设置为 true。
[assembly: ComVisible(false)]

//
// 程序集的版本信息由下面四个值组成:
//
//      主版本
//      次版本 
//      生成号
//      修订号
//

[assembly: AssemblyVersionAttribute("5.0.2025.67")]
[assembly: AssemblyFileVersionAttribute("5.0.2025.67")]
[assembly: NeutralResourcesLanguageAttribute("en-US")]
// the tests build and read the lending requests through the adapter's internal pieces, as the program does
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("WCATS.Tests")]
