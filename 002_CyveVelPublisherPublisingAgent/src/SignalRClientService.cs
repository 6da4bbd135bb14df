/*
 * Runs as a hosted background service that keeps the agent connected to its hub and forwards
 * locally stored data. ExecuteAsync polls about every ten seconds, rereading the persisted token
 * and calling ConnectToHub each time. The first time the hub is connected and the server status is
 * true, it pushes the machine name, runs a resource sync if the SyncNow registry flag is 1, syncs
 * mailbox counts and attaches handlers to two timers. The ten-second timer uploads a pending debug
 * file and forwards sent-signature records; the fifteen-minute timer forwards stored exception
 * logs. Both timers start in the constructor but do nothing until their handlers are attached.
 */
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Publisher.PublisingAgent.HubClient;
using CyveVel.Publisher.PublisingAgent.Helper;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using System.Diagnostics;
using CyveVel.Publisher.PublisingAgent.ServiceClient;

namespace CyveVel.Publisher.PublisingAgent
{
    public class SignalRClientService : BackgroundService
    {
        private readonly ILogger<SignalRClientService> _logger;
        private readonly EventLog _eventLog;
        private readonly System.Timers.Timer _timer;
        private readonly System.Timers.Timer _exceptionsTimer;
        private readonly PublisherServiceClient _client;
        /// <summary>
        /// Set once the timer handlers are attached and not reset here, so the setup block runs a
        /// single time for the life of the service, even if the hub reconnects later.
        /// </summary>
        private bool _isEventRegistered;
        private bool _isFileTransferring = false;
        /// <summary>
        /// Reread on every pass, so a token saved after startup is picked up within one polling
        /// interval.
        /// </summary>
        string jwtToken = string.Empty;


        public SignalRClientService(ILogger<SignalRClientService> logger)
        {
            try
            {
                _eventLog = new EventLog("CyveVel Publishing Agent");
                _eventLog.Source = "CyveVel Publishing Agent";
                _logger = logger;
                _timer = new();
                _timer.Interval = TimeSpan.FromSeconds(10).TotalMilliseconds;
                _timer.Start();
                _exceptionsTimer = new();
                _exceptionsTimer.Interval = TimeSpan.FromMinutes(15).TotalMilliseconds;
                _exceptionsTimer.Start();
                _client = new PublisherServiceClient(PersistanceHelper.GetClientToken());
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("Agent Initialization", "", "", ex.Message + ex.InnerException?.Message);
                _eventLog.WriteEntry(ex.Message + ex.InnerException?.Message, EventLogEntryType.Error);
                Console.WriteLine(ex.Message + ex.InnerException?.Message);
            }
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Blocks the thread for three seconds before the loop; because this runs before the
            // first await, the host's start of this service waits on it.
            Thread.Sleep(3000);
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    jwtToken = PersistanceHelper.GetClientToken();
                    if (!string.IsNullOrEmpty(jwtToken))
                    {
                        // Called on every pass, including after setup, so the hub client is asked
                        // to connect again every ten seconds.
                        HubClient.HubClient.ConnectToHub(jwtToken, false);
                        if (!_isEventRegistered && ClientPublisher.IsConnected)
                        {
                            if (PersistanceHelper.GetServerStatus())
                            {
                                // Waits ten seconds after the connection is seen before pushing
                                // the machine name; cancellation during this wait throws and ends
                                // the loop.
                                await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
                                ClientPublisher.PushMachineNameToHub(Environment.MachineName);
                                // The SyncNow flag is reset to 0 only after SyncResources returns,
                                // so if that call throws, the flag stays set and the next pass
                                // tries again.
                                int syncNow = RegistryHelper.ReadKey("SyncNow", CyveVelRegistry.AgentRegistryPath).ToInt();
                                if (syncNow == 1)
                                {
                                    ClientPublisher.SyncResources();
                                    RegistryHelper.WriteKey("SyncNow", 0, CyveVelRegistry.AgentRegistryPath);
                                }
                                ClientPublisher.SyncEntityMbxCount();
                                // System.Timers handlers run on thread-pool threads; the lock
                                // keeps a tick from starting while the previous one still uploads.
                                _timer.Elapsed += (object? sender, System.Timers.ElapsedEventArgs e) =>
                                {
                                    lock (_timer)
                                    {
                                        PullSignatureAndPushToHub();
                                    }
                                };
                                _exceptionsTimer.Elapsed += (object? sender, System.Timers.ElapsedEventArgs e) =>
                                {
                                   PushExceptionsToControlServer();
                                };
                                // Without this flag each ten-second pass would attach another pair
                                // of handlers, and every tick would then run the uploads once per
                                // attached copy.
                                _isEventRegistered = true;
                            }
                            else
                            {
                                await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
                            }
                        }
                        else
                        {
                            // Each branch that does no setup waits ten seconds, which sets the
                            // polling rate of the loop.
                            await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
                        }
                    }
                    else
                    {
                        await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
                    }
                }
                catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
                {
                    Logger.LogAgentException("Hub Connection", "", "", ex.Message + ex.InnerException?.Message);
                    await Task.Delay(TimeSpan.FromSeconds(10), stoppingToken);
                }
            }
        }

        /// <summary>
        /// Handles one ten-second tick in two stages with separate error handling, so a failed
        /// debug upload still lets the sent signatures be forwarded.
        /// </summary>
        void PullSignatureAndPushToHub()
        {
            try
            {
                #region SendDebugLogFile
                try
                {
                    if (_isFileTransferring == false)
                    {
                        // The flag is cleared on the success path and in the catch, so a failed
                        // upload does not block later ticks.
                        _isFileTransferring = true;
                        var path = RegistryHelper.GetAgentInstallPath();
                        // The install path is joined without a separator, so it must already end
                        // with a backslash for the file to be found under its Dump folder.
                        string filepath = path + "Dump\\" + @"Debug.eml";
                        if (System.IO.File.Exists(filepath))
                        {
                            ClientPublisher.UploadDebugLogFile(GetFileData(filepath));
                            // The file is deleted only after the upload call returns; if the
                            // upload throws, the file stays and is tried again on the next tick.
                            System.IO.File.Delete(filepath);
                        }
                        _isFileTransferring = false;
                    }
                }
                catch (Exception ex)
                {
                    _isFileTransferring = false;
                    HubClient.HubClient.LogExceptionToControlServer("PushDebugLogFile", ex, "Publishing Agent Client");
                }
                #endregion

                List<Common.Shared.Models.SentSignatureModel> sentSignatures = PersistanceHelper.GetAllSentSignatures();
                foreach (var sentSignature in sentSignatures)
                {
                    // Each record is deleted locally only after it is forwarded; if forwarding
                    // throws, the loop stops and that record and the rest remain for the next
                    // tick.
                    ClientPublisher.UpdateSentSignature(sentSignature);
                    PersistanceHelper.DeleteSentSignature(sentSignature.Id);
                    Task.Delay(TimeSpan.FromMilliseconds(15)).Wait();
                }
            }
            catch (Exception ex)
            {
                HubClient.HubClient.LogExceptionToControlServer("PullSignatureAndPushToHub", ex, "Publishing Agent Client");
            }
        }

        /// <summary>
        /// Wraps the whole file as a single-element async stream; because this is an iterator,
        /// ReadFile runs only when the consumer enumerates the stream, not at this call.
        /// </summary>
        async IAsyncEnumerable<byte[]> GetFileData(string filePath)
        {
            yield return ReadFile(filePath);
        }

        /// <summary>
        /// Read may return fewer bytes than requested, so the loop keeps reading at offset sum
        /// until Read returns 0; for a 10-byte file read in chunks of 6 and 4, sum goes 6 then 10
        /// and the next Read returns 0. The finally closes the stream even when a read throws.
        /// </summary>
        byte[] ReadFile(string filePath)
        {
            byte[] buffer;
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                int length = (int)fileStream.Length;  // get file length
                buffer = new byte[length];            // create buffer
                int count;                            // actual number of bytes read
                int sum = 0;                          // total number of bytes read

                // read until Read method returns 0 (end of the stream has been reached)
                while ((count = fileStream.Read(buffer, sum, length - sum)) > 0)
                    sum += count;  // sum is a buffer offset for next reading
            }
            finally
            {
                fileStream.Close();
            }
            return buffer;
        }
        private void PushExceptionsToControlServer()
        {
            try
            {
                // Follows the same pattern as the signature loop: each log is deleted only after
                // PushAgentErrorLogs returns, with a 10 ms pause between pushes, and any error
                // ends this run until the next fifteen-minute tick.
                List<Common.Shared.Models.TAAgentLogs>? agentLogs = TAExceptionDb.GetAgentLogs();
                foreach (var item in agentLogs)
                {
                    ClientPublisher.PushAgentErrorLogs(item);
                    TAExceptionDb.DeleteExceptionLogs(item.Id);
                    Task.Delay(TimeSpan.FromMilliseconds(10)).Wait();
                }
            }
            catch (Exception ex)
            {
                HubClient.HubClient.LogExceptionToControlServer("PushExceptionsToControlServer", ex, "Publishing Agent Client");
            }
        }

        /// <summary>
        /// Both timers are disposed when the host disposes the service.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                _timer.Dispose();
                _exceptionsTimer.Dispose();
                // BackgroundService.Dispose cancels the stopping token, which ends the
                // ExecuteAsync loop; any exception here is swallowed, so Dispose does not throw.
                base.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }

}
