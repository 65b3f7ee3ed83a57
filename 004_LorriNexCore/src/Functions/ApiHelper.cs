/*
 * Builds Refit clients for the main server, its internal API and a CDN, and offers a Polly retry
 * wrapper for async calls. Each client gets its own new HttpClient with a configurable timeout.
 * The two server factories read ServerUrl from the LorriNexConfig resolved through Bootstrapper,
 * so that config must be registered before they are called; a blank URL falls back to a fixed
 * default. Any failure while building a client is reported and becomes a null return, so callers
 * must check the result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;
using Refit;
using LorriNex.Core.Interfaces;
using LorriNex.Core.Models.Configs;

namespace LorriNex.Core.Functions;

public static class ApiHelper
{
    /// <summary>
    /// Uses a 30-second timeout; the internal and CDN overloads below do the same.
    /// </summary>
    public static ILorriNexApi? GetLorriNexApi()
    {
        return GetLorriNexApi(TimeSpan.FromSeconds(30));
    }

    public static ILorriNexApi? GetLorriNexApi(TimeSpan timeout)
    {
        try
        {
            var url = Bootstrapper.Resolve<LorriNexConfig>().SettingsInformation.ServerUrl;
            if (url.IsNullOrWhiteSpace())
            {
                url = "https://server.example";
            }

            // Dates are sent and read in the Microsoft JSON date format, so the server must use
            // the same form. An invalid URL throws UriFormatException here and ends in the catch
            // below.
            return RestService.For<ILorriNexApi>(new HttpClient { Timeout = timeout, BaseAddress = new Uri(url) },
                new RefitSettings
                {
                    ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
                    {
                        DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
                    })
                });
        }
        catch (Exception e)
        {
            // The error goes to Sentry, whereas the CDN factory writes to the console instead.
            Sentry.SentrySdk.CaptureException(e);
            return null;
        }
    }

    public static ILorriNexInternalAPI? GetLorriNexInternalApi()
    {
        return GetLorriNexInternalApi(TimeSpan.FromSeconds(30));
    }

    public static ILorriNexInternalAPI? GetLorriNexInternalApi(TimeSpan timeout)
    {
        try
        {
            var url = Bootstrapper.Resolve<LorriNexConfig>().SettingsInformation.ServerUrl;
            if (url.IsNullOrWhiteSpace())
            {
                url = "https://server.example";
            }

            return RestService.For<ILorriNexInternalAPI>(new HttpClient { Timeout = timeout, BaseAddress = new Uri(url) },
                new RefitSettings
                {
                    ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
                    {
                        DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
                    })
                });
        }
        catch (Exception e)
        {
            Sentry.SentrySdk.CaptureException(e);
            return null;
        }
    }

    /// <summary>
    /// Retries on any exception with no delay between attempts. With the default of 3 the task runs
    /// up to four times, and if the last attempt also throws, that exception reaches the caller.
    /// </summary>
    public static async Task<T?> RunWithRetryPolicy<T>(this Func<Task<T?>> task, int retries = 3)
    {
        return await Policy.Handle<Exception>().RetryAsync(retries)
            .ExecuteAsync(async () => { return await task(); });
    }
    
    public static ICdnApi? GetCdnApi(string apiUrl)
    {
        return GetCdnApi(apiUrl, TimeSpan.FromSeconds(30));
    }

    public static ICdnApi? GetCdnApi(string apiUrl, TimeSpan timeout)
    {
        try
        {
            var clientHandler = new HttpClientHandler();
            // The base address comes from the caller, not from config, and the serializer uses
            // default Newtonsoft settings without the Microsoft date format.
            return RestService.For<ICdnApi>(new HttpClient(clientHandler) { Timeout = timeout, BaseAddress = new Uri(apiUrl) },
                new RefitSettings(new NewtonsoftJsonContentSerializer(new JsonSerializerSettings())));
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            return null;
        }
    }
}
