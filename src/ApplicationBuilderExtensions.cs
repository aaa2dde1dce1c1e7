using Microsoft.AspNetCore.Builder;

namespace Jalrano.FileUpload
{
    /// <summary>
    /// 注册插件 Controller 的扩展类
    /// </summary>
    public static class ApplicationBuilderExtensions
    {
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="app"></param>
        /// <returns></returns>
        public static IApplicationBuilder UseRegPlugIns(this IApplicationBuilder app)
        {
            // Returns the builder unchanged so the call can be chained with other Use calls.
            return app;
        }
    }
}
