using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using WCATSWPF.ViewModel;

namespace WCATS.Tests.Mine
{
    // The products tab (ManagerAuthorizeViewModelEx) saves each product's grant state to
    // AuthStatus.txt in the working folder, one serialised item after another, and reads them back
    // at the first refresh to offer a restore. The constructor builds WPF views and reads the
    // logged-in account, so the reader is called on an unconstructed object.
    public class AuthorizeStatusTests
    {
        [Fact]
        public void EverySavedGrantStateIsReadBack()
        {
            var type = typeof(ManagerAuthorizeViewModelEx).Assembly.GetType("WCATSWPF.ViewModel.AuthorizeItemSerialize");
            var serializer = new DataContractSerializer(type);
            using (var file = new FileStream("AuthStatus.txt", FileMode.Create, FileAccess.Write))
            {
                foreach (var product in new[] { "P1", "P2", "P3" })
                {
                    var item = System.Activator.CreateInstance(type);
                    type.GetProperty("ProductId").SetValue(item, product);
                    type.GetProperty("Status").SetValue(item, true);
                    serializer.WriteObject(file, item);
                }
            }
            try
            {
                var vm = RuntimeHelpers.GetUninitializedObject(typeof(ManagerAuthorizeViewModelEx));
                var read = (IList)typeof(ManagerAuthorizeViewModelEx)
                    .GetMethod("DeserializeAuthStatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);

                Assert.Equal(new[] { "P1", "P2", "P3" }, read.Cast<object>().Select(x => (string)type.GetProperty("ProductId").GetValue(x)));
            }
            finally
            {
                File.Delete("AuthStatus.txt");
            }
        }
    }
}
