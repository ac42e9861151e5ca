/*
 * Sets up the services and the HTTP request pipeline of the hosted API. It registers controllers
 * and a default CORS policy. It adds a middleware that puts cross-origin headers on every
 * response, and then routes requests to the controllers.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DYMO.WebApi.Server
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // AddDefaultPolicy sets the policy that the parameterless UseCors call below applies.
            services.AddCors(options => options.AddDefaultPolicy(
                builder =>
                {
                    builder.WithOrigins("*");
                }
            ));
            services.AddControllers();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Registered first, so every response gets these headers, including responses from
            // controllers and preflight OPTIONS requests.
            app.Use(async (context, next) =>
            {
                context.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                context.Response.Headers.Add("Access-Control-Allow-Private-Network", "true");
                context.Response.Headers.Add("Access-Control-Allow-Methods", "GET,POST,OPTIONS");

                await next.Invoke();
            });

            app.UseRouting();

            // It sits between UseRouting and UseEndpoints so the CORS policy is applied to the
            // matched endpoint.
            app.UseCors();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

        }
    }
}
