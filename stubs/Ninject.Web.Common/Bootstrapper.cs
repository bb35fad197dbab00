// Stand-in for Ninject.Web.Common(.WebHost) and Ninject.MVC5, which no registry here serves:
// the Bootstrapper keeps one kernel and makes MVC create controllers (and views) through it;
// the HTTP modules are the ones that NinjectWebCommon registers.
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernelInstance;

        public IKernel Kernel
        {
            get { return kernelInstance; }
        }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernelInstance = createKernelCallback();
            DependencyResolver.SetResolver(t => kernelInstance.TryGet(t), t => kernelInstance.GetAll(t));
        }

        public void ShutDown()
        {
            if (kernelInstance != null)
            {
                kernelInstance.Dispose();
                kernelInstance = null;
            }
        }
    }

    // Nothing is bound in request scope here, so there is nothing to release when a request ends.
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }

    // Starts the IHttpModules bound in the kernel with each application instance.
    public class NinjectHttpModule : IHttpModule
    {
        private IHttpModule[] modules = new IHttpModule[0];

        public void Init(HttpApplication application)
        {
            modules = new Bootstrapper().Kernel.GetAll(typeof(IHttpModule)).Cast<IHttpModule>().ToArray();
            foreach (var module in modules)
            {
                module.Init(application);
            }
        }

        public void Dispose()
        {
            foreach (var module in modules)
            {
                module.Dispose();
            }
        }
    }

    // The application class here has nothing to inject, so this module has nothing to do.
    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }
}
