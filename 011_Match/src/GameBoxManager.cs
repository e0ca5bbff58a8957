/*
 * Keeps an in-memory inbox of server messages, downloads it over HTTP, turns raw entries into
 * display-ready GameBoxMessage objects and reports player actions back to the service.
 * DownloadAllMessages fetches the regular inbox and then the direct inbox, and ParseMessages
 * stores each entry in the shared messages dictionary keyed by id, replacing any entry with the
 * same id. Callers then list ids or views, acknowledge impressions, and run a message's main
 * action through ProcessMessageActionAsync, which reports the relevant action ids and removes the
 * message when that action has preventAction set. A debug menu injects local test messages whose
 * ids start with "TestMessage", and with cheats enabled the reports for those are answered by a
 * confirmation dialog instead of a request. Direct messages to players go through a separate
 * endpoint on the remote storage server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Lime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CyvaRio;
using Foundation;
using RainbowDash;

namespace Match
{
    /// <summary>
    /// Used through the lazily created Instance property, so all callers share one inbox, one
    /// download state and one test id counter.
    /// </summary>
    public class GameBoxManager
    {
        /// <summary>
        /// Pairs an optional error with an optional JSON value; ToString checks the error first, so
        /// an entry holding both reports only the error.
        /// </summary>
        struct ApiResult
        {
            public override string ToString()
            {
                if (Error != null)
                    return "error: " + Error.ToString();
                if (Value != null)
                    return "value: " + Value.ToString();
                return "no value";
            }

            public Exception Error;
            public JObject Value;
        }

        /// <summary>
        /// Counter behind every generated test id. Each test message consumes one id per action it
        /// creates plus one for itself, and the "Remove test messages" item resets it to zero.
        /// </summary>
        private long testMessageId;
        
        /// <summary>
        /// Backing field for Instance; created on first access and not replaced afterwards.
        /// </summary>
        private static GameBoxManager instance;
        
        /// <summary>
        /// The inbox, keyed by message id. Downloads write into it from thread-pool continuations
        /// (every await there uses ConfigureAwait(false)) while menu items, removals and view
        /// building read it, so it is a concurrent dictionary.
        /// </summary>
        private ConcurrentDictionary<string, RawGameBoxMessage> messages = new ConcurrentDictionary<string, RawGameBoxMessage>();
        
        /// <summary>
        /// One inbox entry, either deserialized by Json.NET from the server's message array or
        /// built by the debug menu. endTimestamp is in Unix milliseconds and stays 0 when absent.
        /// impressed is set only after an impression report succeeds, or at once for test messages
        /// under cheats; IsTest marks entries created by the debug menu so they can be removed in
        /// bulk.
        /// </summary>
        class RawGameBoxMessage
        {
            public string id { get; set; }
            public List<MessageAction> messageActions { get; set; }
            public List<MessageContent> messageContents { get; set; }
            public List<Asset> assets { get; set; }
            public long endTimestamp { get; set; }
            public bool impressed = false;
            public bool IsTest;
        }
        
        /// <summary>
        /// A reportable action on a message; its id is what ReportActionAsync posts. type holds a
        /// MessageActionType name as a string and is matched by exact string equality in
        /// GetMessageAction. preventAction makes ProcessMessageActionAsync remove the message after
        /// this action runs and makes IsFleeting true. triggerURL feeds deeplink and external-URL
        /// actions; customPayload carries reward or command data.
        /// </summary>
        class MessageAction
        {
            public bool preventAction { get; set; }
            public TriggerURL triggerURL { get; set; }
            public JToken customPayload { get; set; }
            public string type { get; set; }
            public string id { get; set; }
            public Sku sku { get; set; }
        }

        /// <summary>
        /// Per-store variants of one link; GetURIForSKUAndLocale reads only the itunes value.
        /// </summary>
        class Sku
        {
            public string amazon { get; set; }
            public string play { get; set; }
            public string itunes { get; set; }
        }

        /// <summary>
        /// Call-to-action description inside a content entry: type selects the button kind in
        /// GetGameboxMessages, and for "CUSTOM" data becomes the button text.
        /// </summary>
        class ActionDetails
        {
            public string data { get; set; }
            public string type { get; set; }
        }

        class MessagePayload
        {
            public ActionDetails action { get; set; }
        }
        
        /// <summary>
        /// Localized text for one language. GetGameboxMessages picks the entry whose languageCode
        /// matches exactly and falls back to the "en" entry.
        /// </summary>
        class MessageContent
        {
            public string header { get; set; }
            public string body { get; set; }
            public string languageCode { get; set; }
            public MessagePayload messagePayload { get; set; }
        }

        class Asset
        {
            public string id { get; set; }
            public string url { get; set; }
        }

        /// <summary>
        /// One Sku per content language, keyed by two-letter language codes; GetURIForSKUAndLocale
        /// maps the app's own language codes onto these fields.
        /// </summary>
        class TriggerURL
        {
            public Sku en { get; set; }
            public Sku nl { get; set; }
            public Sku ru { get; set; }
            public Sku zh { get; set; }
            public Sku it { get; set; }
            public Sku es { get; set; }
            public Sku fr { get; set; }
            public Sku ja { get; set; }
            public Sku pt { get; set; }
            public Sku ko { get; set; }
            public Sku de { get; set; }
        }
        
        /// <summary>
        /// Root of every ExecuteAsync request; API paths such as gamebox/v1/messages are appended
        /// after a slash.
        /// </summary>
        private const string UriBase = "https://api.dalrivel.com";
        
        /// <summary>
        /// Non-null while a download runs. DownloadAllMessages returns early while it is set, and a
        /// continuation clears it when the download ends, whether it succeeded or not.
        /// </summary>
        private Task currentDownloadTask;
        
        /// <summary>
        /// Start time of the last download, on the TimeServer clock. Its default is
        /// DateTime.MinValue, so the first call is never throttled.
        /// </summary>
        private DateTime lastTimeMessagesChecked;

        /// <summary>
        /// Builds the GameBox debug section. The local helpers share testMessageId through
        /// getNextId, so ids follow call order: with the counter at 0, createMessageActions(null)
        /// gives the IMPRESSION action TestMessage_0 and the OPEN action TestMessage_1, and
        /// addGameBoxMessage then gives the message TestMessage_2, because the message object,
        /// actions included, is built before addGameBoxMessage runs.
        /// </summary>
        public void AddGameBoxDebugMenu(RainbowDash.Menu menu)
        {
            var section = menu.Section("GameBox");

            section.Item("Enable GameBox", () =>
            {
                // Only sets the flag; DownloadAllMessages returns at once while GameBoxEnabled is
                // 0.
                The.Config.GameBoxEnabled = 1;
            });

            // Goes through the same enabled, in-progress and throttle checks as any other
            // download, so a click can do nothing.
            section.Item("Download Messages", async () => { DownloadAllMessages(); });
            
            section.Item("Dump all messages as JSON", () =>
            {
                // Json.NET serializes public fields as well as properties, so the dump includes
                // the local impressed and IsTest values.
                Logger.Info(JsonConvert.SerializeObject(messages));
            });

            // Posts a real direct message with six shovels to the player's own Rave ID through the
            // simple DM endpoint, not the inbox API; success or failure is only logged.
            section.Item("Send Simple DM To Self", () =>
            {
                var rewards = new JObject
                {
                    ["rewards"] = new JArray()
                    {
                        new JObject
                        {
                            ["type"] = "shovel",
                            ["amount"] = 6
                        }
                    }
                };
                SendGameBoxDmAsyncTask(Toolbox.GetRaveID(), "A simple message from a friend.", "Some rewards for you to use.", rewards, 
                    () => { Logger.Write(LogLevel.Message, "[GameBox] Successfully sent a DM."); },
                    () => { Logger.Write(LogLevel.Message, "[GameBox] Failed sent a DM."); });
            });

            // Post-increments the shared counter, so ids stay unique until "Remove test messages"
            // sets it back to zero.
            Func<string> getNextId = () => string.Format("TestMessage_{0}", testMessageId++);
            // Builds the action list every test message uses: an IMPRESSION action first, then a
            // default OPEN unless the given action is itself OPEN, then the given action. A null
            // argument yields two actions, a non-OPEN action three, and an OPEN action two, so
            // GetType reads both two-action cases as OPEN.
            Func<MessageAction, List<MessageAction>> createMessageActions = (action) =>
            {
                var result = new List<MessageAction>
                {
                    new MessageAction
                    {
                        id = getNextId(),
                        preventAction = false,
                        type = MessageActionType.IMPRESSION.ToString()
                    }                
                };

                if (action == null || action.type != MessageActionType.OPEN.ToString())
                {
                    result.Add(
                        new MessageAction
                        {
                            id = getNextId(),
                            preventAction = false,
                            type = MessageActionType.OPEN.ToString()
                        });
                }

                if (action != null)
                    result.Add(action);
                    
                return result;
            };

            // Registers a locally built message as a test entry. The id is drawn here, after the
            // message's actions have already drawn theirs.
            Action<RawGameBoxMessage> addGameBoxMessage = (m) =>
            {
                var id = getNextId();
                m.id = id;
                m.IsTest = true;
                messages[id] = m;
            };

            // Adds a PROCESS_PAYLOAD test message with preventAction set, so processing it removes
            // it. customPayload is parsed from text of the form {"type": type, payloadPart}, so
            // payloadPart must be valid JSON member text such as "payload": {...}; otherwise
            // JToken.Parse throws and nothing is added. Only an English content entry is created,
            // with the type as header and messageBody as body.
            Action<string, string, string, bool> testMessage = (messageBody, type, payloadPart, isDebug) =>
            {
                addGameBoxMessage(new RawGameBoxMessage
                {
                    assets = null,
                    messageActions = createMessageActions(new MessageAction 
                        {
                            id = getNextId(),
                            preventAction = true,
                            type = MessageActionType.PROCESS_PAYLOAD.ToString(),
                            customPayload = JToken.Parse($"{{\n" +
                                                         $"\t\t\t\t\t\t\t\t\"type\" : \"{type}\",\n" +
                                                         $"\t\t\t\t\t\t\t\t{payloadPart}\n" +
                                                         $"\t\t\t\t\t\t\t}}")
                    }),
                    messageContents = new List<MessageContent>
                    {
                        new MessageContent
                        {
                            languageCode = "en",
                            body = messageBody,
                            header = type
                        }
                    }
                });
            };

            // Walks a snapshot of the values and removes only entries with IsTest set, so
            // downloaded messages stay.
            section.Item("Remove test messages", () =>
            {
                testMessageId = 0;
                var messagesCopy = new List<RawGameBoxMessage>(messages.Values);
                foreach (var message in messagesCopy.Where(m => m.IsTest))
                {
                    RemoveMessage(message.id);
                }
            });
            
            // Adds a fixed gallery of local messages covering empty and long texts, expiry times,
            // reward payloads, buttons, deeplinks, an external URL and a two-language
            // call-to-action. All are test messages, so with cheats enabled their action reports
            // are answered by the confirmation dialog in ReportActionAsync.
            section.Item("Add test messages (it will not access to server)", () =>
            {
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "this is message body",
                        header = "this is message header",
                        messagePayload = null
                    }
                }
            });

            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = null,
                        header = null,
                        messagePayload = null
                    }
                }
            });

            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = null,
                        header = "This is title",
                        messagePayload = null
                    }
                }
            });

            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = null,  
                        header = "This is max long long long long long long long long long long long long long long longlonglong title",
                        messagePayload = null
                    }
                }
            });

            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "This is max long long long long long long long long long long long long long long longlonglong long long longlong long long long long longlonglong long long long long long longlonglonglonglong message",
                        header = "Title",
                        messagePayload = null
                    }
                }
            });

            // Expires five days after the current server time; endTimestamp holds Unix
            // milliseconds.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message with expiration time",  
                        header = "Title",
                        messagePayload = null
                    }
                },
                endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime(false).AddDays(5))
            });
            
            // Three actions, so GetType returns PROCESS_PAYLOAD and the lives reward is read from
            // that action's payload.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.PROCESS_PAYLOAD.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Lives.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message with expiration time and lives",  
                        header = "Title"
                    }
                },
                endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime(false).AddDays(5))
            });
            
            // Passing an OPEN action suppresses the default OPEN and leaves two actions; this OPEN
            // has preventAction set, so processing it removes the message.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = true,
                    type = MessageActionType.OPEN.ToString()
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message with expiration time and button",
                        header = "Title"
                    }
                },
                endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(TimeServer.GetTime(false).AddDays(5))
            });
            
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(null),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message with max expiration time",  
                        header = "Title",
                        messagePayload = null
                    }
                },
                endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(DateTime.MaxValue)
            });

            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = true,
                    type = MessageActionType.OPEN.ToString()
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "[16743]Message should dissaper on accept",
                        header = "[16742]Title"
                    }
                }
            });
            
            // OPEN action with preventAction and a reward payload: GetGameboxMessages reports a
            // payload, and ProcessMessageActionAsync removes the message after the OPEN report
            // succeeds.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = true,
                    type = MessageActionType.OPEN.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Shovel.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "[16745]Message should dissaper on claim",
                        header = "[16744]Title"
                    }
                }
            });

            // Same shape as the previous entry but with preventAction false on every action, so
            // the message stays after processing and IsFleeting is false.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Shovel.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "[16741]Message should not dissaper on claim",
                        header = "[16740]Title"
                    }
                }
            });

            // Three actions, so GetType returns OPEN_DEEPLINK. Processing reports OPEN, then this
            // action, then passes the en itunes value to DeepLinkManager when the current language
            // resolves to the en Sku.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN_DEEPLINK.ToString(),
                    triggerURL = new TriggerURL
                    {
                        en = new Sku
                        {
                            amazon = "gift/TESTRESOURCE",
                            itunes = "gift/TESTRESOURCE",
                            play = "gift/TESTRESOURCE"
                        }
                    },
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Shovel.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message process deeplink",
                        header = "Title"
                    }
                }
            });
            
            // The deeplink target is built from the configured event city id at the moment the
            // menu item runs.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN_DEEPLINK.ToString(),
                    triggerURL = new TriggerURL
                    {
                        en = new Sku
                        {
                            amazon = "event/" + The.Config.MutableEventCityId,
                            itunes = "event/" + The.Config.MutableEventCityId,
                            play = "event/" + The.Config.MutableEventCityId
                        }
                    }
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message process deeplink to mutable city",
                        header = "Title"
                    }
                }
            });
            
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN_DEEPLINK.ToString(),
                    triggerURL = new TriggerURL
                    {
                        en = new Sku
                        {
                            amazon = "event/" + The.Config.WeekendGetawayCityId,
                            itunes = "event/" + The.Config.WeekendGetawayCityId,
                            play = "event/" + The.Config.WeekendGetawayCityId
                        }
                    }
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message process deeplink to weekend getaway city",
                        header = "Title"
                    }
                }
            });
            
            // External-URL entry; the address that opens is the itunes value of the chosen Sku.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN_EXTERNAL_URL.ToString(),
                    triggerURL = new TriggerURL
                    {
                        en = new Sku
                        {
                            amazon = "https://amazon.com/",
                            itunes = "https://apple.com/",
                            play = "https://google.com/"
                        }
                    },
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Shovel.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Message process external url",
                        header = "Title"
                    }
                }
            });
            
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.PROCESS_PAYLOAD.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Lives.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Take some lives!",
                        header = "Title"
                    }
                }
            });
            
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.PROCESS_PAYLOAD.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3600, type = ChestBonusType.InfiniteLives.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "Take inf lives!",
                        header = "Title"
                    }
                }
            });
            
            // Two content entries, "en" and "ru", each with a CUSTOM action whose data becomes the
            // button text. A request for any other language shows the English entry.
            addGameBoxMessage(new RawGameBoxMessage
            {
                assets = null,
                messageActions = createMessageActions(new MessageAction
                {
                    id = getNextId(),
                    preventAction = false,
                    type = MessageActionType.OPEN.ToString(),
                    customPayload = JToken.Parse(JsonConvert.SerializeObject(new RewardsJson
                    {
                        rewards = new List<RewardJson> {new RewardJson {amount = 3, type = ChestBonusType.Shovel.ToString() }}
                    }))
                }),
                messageContents = new List<MessageContent>
                {
                    new MessageContent
                    {
                        languageCode = "en",
                        body = "CUSTOM LOCALIZED CTA",
                        header = "CUSTOM LOCALIZED CTA",
                        messagePayload = new MessagePayload
                        {
                           action = new ActionDetails { data = "tap me!", type = "CUSTOM"}
                        }
                    },
                    new MessageContent
                    {
                        languageCode = "ru",
                        body = "Кастомный КТА",
                        header = "Кастомный КТА",
                        messagePayload = new MessagePayload
                        {
                            action = new ActionDetails { data = "нажми меня!", type = "CUSTOM"}
                        }
                    }
                },
                endTimestamp = Toolbox.DateTimeToUnixTimeMilliseconds(DateTime.MaxValue)
            });
            });

            // One submenu item per ChestBonusType; each click adds three cs_gift messages, with
            // amounts 100, 3600 and 86400. The foreach variable is fresh in each iteration, so
            // each item's closure keeps its own type.
            var giftSection = section.SubSection("Add cs_gift messages");
            foreach (ChestBonusType closureType in Toolbox.GetEnumValues<ChestBonusType>())
            {
                giftSection.Item(closureType.ToString(), () =>
                {
                    foreach (var amount in new[]{"100", "3600", "86400"})
                    {
                        testMessage(closureType.ToString(), "cs_gift", $"\"payload\": {{ \"rewards\" : [{{\"type\":\"{closureType}\", \"amount\": {amount}}}] }}", false);
                    }
                });
            }

            // Adds one cs_gift message per ChestBonusType, each with amount 100.
            section.Item("Add cs_gift messages", () =>
            {
                foreach (ChestBonusType cbt in Toolbox.GetEnumValues<ChestBonusType>())
                {
                    testMessage(cbt.ToString(), "cs_gift", $"\"payload\": {{ \"rewards\" : [{{\"type\":\"{cbt}\", \"amount\": 100}}] }}", false);
                }

            });

            // Four messages per city, one per length. Every length, the numeric ones included, is
            // written as a JSON string.
            section.Item("Add cs_unlock messages", () =>
            {
                foreach (City city in Toolbox.GetEnumValues<City>())
                {
                    foreach (var length in new[]{"24", "72", "168", "unlimited"})
                    {
                        testMessage($"Unlock {city} for {length} hours", "cs_unlock_city", $"\"payload\": {{ \"city\" : \"{city}\", \"length\": \"{length}\"}}", true);
                    }
                }
            });

            // Adds seven cs_progress messages for each City value through AddProgressForCity.
            section.Item("Add cs_progress messages", () =>
            {
                foreach (City city in Toolbox.GetEnumValues<City>())
                {
                    AddProgressForCity(city);
                }
            });

            // One cs_resources message per City value, each granting 3500 Tech, Art and Science.
            section.Item("Add cs_resources messages", () =>
            {
                foreach (City city in Toolbox.GetEnumValues<City>())
                {
                    AddResourcesForCity(city);
                }
            });

            section.Item("Add cs_award_life_lifter message", () =>
            {
                testMessage("LiveLifter", "cs_award_life_lifter", "\"payload\" : \"\"", false);
            });
            
            section.Item("Add cs_reset_timers message", () =>
            {
                testMessage("Reset timers", "cs_reset_timers", "\"payload\": \"\"", false);
            });
            
            // Per-city submenus that add the same progress and resource messages for a single
            // city.
            var generateProgressPerCity = section.SubSection("Generaty messages for one city");
            foreach (City city in Toolbox.GetEnumValues<City>())
            {
                var sub = generateProgressPerCity.SubSection(city.ToString());
                sub.Item("Add cs_progress messages", () =>
                {
                    AddProgressForCity(city);
                });
                sub.Item("Add cs_resources message", () =>
                {
                    AddResourcesForCity(city);
                });
            }

            // The payload is an array holding one object for the city. Like AddProgressForCity, it
            // is a local function declared after its first use, which C# allows.
            void AddResourcesForCity(City city)
            {
                testMessage($"Resources {city}", "cs_resources", $"\"payload\": [{{ \"city\" : \"{city}\", \"Tech\": 3500, \"Art\": 3500, \"Science\": 3500 }}]", false);
            }

            // Generates progress messages around a city's level boundaries: levels 1, halfCity-1,
            // halfCity, halfCity+1, count-1, count and count+1, where halfCity uses integer
            // division. With 41 levels, halfCity is 20, giving levels 1, 19, 20, 21, 40, 41 and
            // 42. With small counts some levels repeat or reach 0.
            void AddProgressForCity(City city)
            {
                var cityLevelCount = CityTools.CalcNumberOfLevelsWithoutBranches(city);
                var halfCity = cityLevelCount / 2;
                testMessage($"Progress {city} level 1", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": 1}}", false);
                testMessage($"Progress {city} level {halfCity - 1}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {halfCity - 1}}}", false);
                testMessage($"Progress {city} level {halfCity}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {halfCity}}}", false);
                testMessage($"Progress {city} level {halfCity + 1}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {halfCity + 1}}}", false);
                
                
                testMessage($"Progress {city} level {cityLevelCount-1}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {cityLevelCount - 1}}}", false);
                testMessage($"Progress {city} level {cityLevelCount}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {cityLevelCount}}}", false);
                testMessage($"Progress {city} level {cityLevelCount+1}", "cs_progress", $"\"payload\": {{ \"city\" : \"{city}\", \"level\": {cityLevelCount + 1}}}", false);
            }
        }


        /// <summary>
        /// Lazily creates the single shared manager on first access and returns the same object
        /// afterwards.
        /// </summary>
        public static GameBoxManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameBoxManager();
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Returns a copy of the current keys, so later downloads or removals do not change the
        /// returned list.
        /// </summary>
        public List<string> GetMessagesIDs()
        {
            return new List<string>(messages.Keys);
        }

        /// <summary>
        /// Indexer lookup that throws KeyNotFoundException for an unknown id; used on paths that
        /// expect the message to exist.
        /// </summary>
        private RawGameBoxMessage GetMessage(string messageId)
        {
            return messages[messageId];
        }
        
        /// <summary>
        /// Non-throwing lookup that returns null for an unknown id.
        /// </summary>
        private RawGameBoxMessage TryGetMessage(string messageId)
        {
            if (messages.TryGetValue(messageId, out var message))
            {
                return message;
            }
            return null;
        }
        
        /// <summary>
        /// Classifies a message by its action list. When the count is not two, the first action
        /// that is neither IMPRESSION nor OPEN decides, parsed into MessageActionType, and no such
        /// action or an unparsable type gives UNKOWN. For example, [IMPRESSION, OPEN] is OPEN,
        /// [IMPRESSION, OPEN, OPEN_DEEPLINK] is OPEN_DEEPLINK, and a lone IMPRESSION is UNKOWN. An
        /// unknown id throws through GetMessage.
        /// </summary>
        private MessageActionType GetType(string messageId)
        {
            var message = GetMessage(messageId);
            
            // it is OPEN action, if message has 2 actions
            if (message.messageActions.Count == 2)
            {
                return MessageActionType.OPEN;
            }
            
            var otherAction = message.messageActions.Find(obj => obj.type != MessageActionType.IMPRESSION.ToString() && obj.type != MessageActionType.OPEN.ToString());
            if (otherAction == null)
                return MessageActionType.UNKOWN;

            return Toolbox.TryParseEnum<MessageActionType>(otherAction.type, true, out var type)
                ? type
                : MessageActionType.UNKOWN;
        }

        /// <summary>
        /// Returns the first action whose type string equals the enum name exactly, or null when
        /// there is none.
        /// </summary>
        private MessageAction GetMessageAction(string messageID, MessageActionType type)
        {
            return GetMessage(messageID).messageActions.Find(obj => obj.type == type.ToString());
        }

        /// <summary>
        /// True when the action chosen by GetType carries a non-empty payload. Among the non-OPEN
        /// types, only PROCESS_PAYLOAD can count.
        /// </summary>
        private bool HasPayload(string messageId)
        {
            var type = GetType(messageId);
            var action = GetMessageAction(messageId, type);
            
            // legacy, payload inside OPEN action
            if (type == MessageActionType.OPEN)
            {
                return !IsPayloadNullOrEmpty(action.customPayload);
            }

            return type == MessageActionType.PROCESS_PAYLOAD && !IsPayloadNullOrEmpty(action.customPayload);
        }

        /// <summary>
        /// Returns the payload's JSON text, or null when the token is null or has no child values.
        /// </summary>
        private static string CustomPayloadToStringSafe(JToken customPayload)
        {
            return IsPayloadNullOrEmpty(customPayload) ? null : $"{customPayload}";
        }

        /// <summary>
        /// Reports a message's IMPRESSION action at most once. Unknown ids are logged and ignored.
        /// impressed is set only after ReportActionAsync returns, so a failed report throws to the
        /// caller and leaves the message open to another attempt. A message without an IMPRESSION
        /// action is never marked and sends nothing.
        /// </summary>
        public async Task AcknowledgeImpressionAsync(string messageID)
        {
            Logger.GameBox("Async call to AcknowledgeImpressionAsync");

            var gameBoxMessage = TryGetMessage(messageID);
            if (gameBoxMessage == null)
            {
                Logger.GameBox($"Message {messageID} should be in the list but it's not there.");
                return;
            }

            // Test messages under cheats are marked without a request and without the confirmation
            // dialog.
            if (Toolbox.CheatsEnabled() && gameBoxMessage.IsTest)
            {
                gameBoxMessage.impressed = true;
                return;
            }
            
            // we already sent impression for this message
            if (gameBoxMessage.impressed)
                return;

            var messageAction = GetMessageAction(messageID, MessageActionType.IMPRESSION);
            if (messageAction != null)
            {
                await ReportActionAsync(messageAction.id).ConfigureAwait(false);
                gameBoxMessage.impressed = true;
            }
        }

        /// <summary>
        /// Runs a message's main action. For OPEN, only the OPEN action is reported. For
        /// PROCESS_PAYLOAD, OPEN_DEEPLINK and OPEN_EXTERNAL_URL, the OPEN action is reported first,
        /// then the typed action, which also navigates or opens a browser for the link types. The
        /// message is removed only after every step succeeds and only if the typed action has
        /// preventAction set. A failed report propagates and keeps the message. UNKOWN throws, and
        /// any other type does nothing.
        /// </summary>
        public async Task ProcessMessageActionAsync(string messageId)
        {
            Logger.GameBox("Async call to ProcessMessageActionAsync");
            
            // Throws KeyNotFoundException for an unknown id before any report is sent.
            GetMessage(messageId);
            var type = GetType(messageId);
            var action = GetMessageAction(messageId, type);

            if (type == MessageActionType.UNKOWN)
            {
                Logger.GameBox("Could not find message action for {0}", messageId);
                throw new Exception(string.Format("Could not find message action for {0}", messageId));
            }

            if (type == MessageActionType.OPEN)
            {
                await ProcessOpenActionAsync(action).ConfigureAwait(false);
                
                if (action.preventAction)
                {
                    RemoveMessage(messageId);
                }

                return;
            }

            // The three compound types below report this OPEN action before their own action.
            var openAction = GetMessageAction(messageId, MessageActionType.OPEN);

            if (type == MessageActionType.PROCESS_PAYLOAD)
            {
                await ProcessOpenActionAsync(openAction).ConfigureAwait(false); // process open first
                await ProcessCustomPayloadActionAsync(action).ConfigureAwait(false); // then process action
                
                if (action.preventAction)
                {
                    RemoveMessage(messageId);
                }

                return;
            }
            
            if (type == MessageActionType.OPEN_DEEPLINK)
            {
                await ProcessOpenActionAsync(openAction).ConfigureAwait(false); // process open first
                await ProcessDeeplinkActionAsync(action).ConfigureAwait(false); // then process action
                
                if (action.preventAction)
                {
                    RemoveMessage(messageId);
                }
                return;
            }

            if (type == MessageActionType.OPEN_EXTERNAL_URL)
            {
                await ProcessOpenActionAsync(openAction).ConfigureAwait(false); // process open first
                await ProcessExternalLinkActionAsync(action).ConfigureAwait(false); // then process action
                
                if (action.preventAction)
                {
                    RemoveMessage(messageId);
                }
            }
        }

        /// <summary>
        /// Reports the action, then returns its payload text, or null when it has none.
        /// </summary>
        private async Task<string> ProcessOpenActionAsync(MessageAction action)
        {
            Logger.GameBox("Async call to ProcessOpenActionAsync");
            
            await ReportActionAsync(action.id).ConfigureAwait(false);
            return CustomPayloadToStringSafe(action.customPayload);
        }

        /// <summary>
        /// True when any action on the message has preventAction set. It checks every action, while
        /// ProcessMessageActionAsync checks only the action chosen by GetType.
        /// </summary>
        private bool IsFleeting(string messageId)
        {
           foreach (MessageAction action in GetMessage(messageId).messageActions)
           {
              if (action.preventAction)
              {
                 return true;
              }
           }
           
           return false;
        }
        
        /// <summary>
        /// Reports the deeplink action, then passes the locale's URI to DeepLinkManager. A missing
        /// triggerURL or Sku skips navigation. Because the await uses ConfigureAwait(false),
        /// HandleDeepLink runs on whatever thread the report finished on.
        /// </summary>
        private async Task ProcessDeeplinkActionAsync(MessageAction action)
        {
            Logger.GameBox("Async call to ProcessDeeplinkActionAsync");
            
            await ReportActionAsync(action.id).ConfigureAwait(false);
            
            if (action.triggerURL != null)
            {
                string uri = GetURIForSKUAndLocale(action.triggerURL);
                if(uri != null)
                {
                    DeepLinkManager.Instance.HandleDeepLink(uri);
                }
            }
        }
        
        /// <summary>
        /// Lower-cases the app's language code and maps it to a TriggerURL field: br to pt, cn to
        /// zh, jp to ja, kr to ko, and de, es, fr, it, nl, ru and en to fields of the same name.
        /// Any other code, or no language, uses en. For example, "JP" reads url.ja, while "pt" has
        /// no case and reads url.en. Returns that Sku's itunes value, or null when the Sku is
        /// absent.
        /// </summary>
        private string GetURIForSKUAndLocale(TriggerURL url)
        {
            var language = The.ApplicationData.CurrentLanguage ?? "en";
            Sku sku = null;

            switch (language.ToLower())
            {
                case "en": sku = url.en; break; // english is default
                case "br": sku = url.pt; break;
                case "cn": sku = url.zh; break;
                case "de": sku = url.de; break;
                case "es": sku = url.es; break;
                case "fr": sku = url.fr; break;
                case "it": sku = url.it; break;
                case "jp": sku = url.ja; break;
                case "kr": sku = url.ko; break;
                case "nl": sku = url.nl; break;
                case "ru": sku = url.ru; break;
                default: sku = url.en; break; // english is default
            }

            return sku?.itunes;
        }
        
        /// <summary>
        /// Reports first, so the browser opens only if the report succeeded. URI resolution and
        /// opening are both passed to the main thread.
        /// </summary>
        private async Task ProcessExternalLinkActionAsync(MessageAction action)
        {
            Logger.GameBox("Async call to ProcessExternalLinkActionAsync");
            
            await ReportActionAsync(action.id).ConfigureAwait(false);

            Lime.Application.InvokeOnMainThread(() =>
            {
                if (action.triggerURL != null)
                {
                    string uri = GetURIForSKUAndLocale(action.triggerURL);
                    if (uri != null)
                    {
                        Toolbox.OpenBrowser(uri);
                    }
                }
            });
        }
        
        /// <summary>
        /// Logging wrapper around SendLifeAsync; the returned bytes are dropped.
        /// </summary>
        private async Task ProcessSendLifeActionAsync(string friendRaveId)
        {
            Logger.GameBox("Async call to ProcessSendLifeActionAsync");
        
            await SendLifeAsync(friendRaveId).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Logging wrapper around AskForLifeAsync; the response object is dropped.
        /// </summary>
        private async Task ProcessAskForLifeActionAsync(string friendRaveId)
        {
            Logger.GameBox("Async call to ProcessAskForLifeActionAsync");
            
            await AskForLifeAsync(friendRaveId).ConfigureAwait(false);
        }

        /// <summary>
        /// Same report-then-return shape as ProcessOpenActionAsync, used for the PROCESS_PAYLOAD
        /// action.
        /// </summary>
        private async Task<string> ProcessCustomPayloadActionAsync(MessageAction action)
        {
            Logger.GameBox("Async call to ProcessCustomPayloadActionAsync");
            
            await ReportActionAsync(action.id).ConfigureAwait(false);
            return CustomPayloadToStringSafe(action.customPayload);
        }

        /// <summary>
        /// Converts each inbox element with Json.NET and stores it under its id, replacing any
        /// entry with that id, a test message included. An element that fails to convert, or has a
        /// null id (the dictionary insert throws ArgumentNullException), is logged and skipped, so
        /// one bad entry does not stop the rest. A null inbox throws at the foreach and is caught
        /// by DownloadMessagesAsync.
        /// </summary>
        private void ParseMessages(JArray inbox)
        {
            Logger.GameBox("Parsing messages...");
            foreach (var message in inbox)
            {
                try
                {
                    var parsedMessage = message.ToObject<RawGameBoxMessage>();
                    Logger.GameBox("Received Message - {0}", parsedMessage.id);
                    messages[parsedMessage.id] = parsedMessage;
                }
                catch (Exception ex)
                {
                    Logger.GameBox("[Error] Failed to parse message: {0}", ex.Message);
                }
            }
            Logger.GameBox("Parsing messages...OK");
        }

        /// <summary>
        /// An unknown id is ignored.
        /// </summary>
        private void RemoveMessage(string messageID)
        {
            messages.TryRemove(messageID, out _);
        }

        /// <summary>
        /// Sends one request to the GameBox API and wraps the result as {"messages": array}
        /// whatever the endpoint. A 200 response with a non-blank body must be a JSON array, or
        /// JArray.Parse throws. Any other status, or a blank body, yields an empty array. Network
        /// and parse errors are logged and rethrown, and each caller decides whether to swallow
        /// them.
        /// </summary>
        private async Task<JObject> ExecuteAsync(string path, string method, Dictionary<string, string> customQueryData = null, string payload = null)
        {
            Logger.GameBox("Async call to ExecuteAsync, method: " + method);
        
            // When the token, Rave id or time zone is unavailable the query is empty, and the
            // request goes out with no identifying parameters.
            var query = GetGameBoxQuery(customQueryData);
            var uri = new Uri(string.Format("{0}/{1}?{2}", UriBase, path, query), UriKind.Absolute);

            // Only scheme, host and path are logged, so the query with the game token stays out of
            // the log.
            Logger.GameBox(string.Format("[GameBox] Request: {0} {1}", method, uri.GetLeftPart(UriPartial.Path)));

            if (payload != null)
            {
                Logger.GameBox("Payload: \n" + payload);
            }

            var request = new HttpRequestMessage(new HttpMethod(method), uri);
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", "<BASIC_AUTH_CREDENTIALS>");
            if (payload != null)
            {
                // The body is sent as UTF-8 bytes with an explicit JSON content type.
                request.Content = new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(payload));
                request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            }

            try
            {
                Logger.GameBox("Starting request {0} {1}", method, uri.GetLeftPart(UriPartial.Path));
                var response = await GameHttpClient.Instance.Client.SendAsync(request).ConfigureAwait(false);
                Logger.GameBox("Response status {0}", response.StatusCode);
                
                var responseData = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var value = new JObject();
                
                // Return empty list instead of parsing 404 response
                JArray apiMessages = response.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrWhiteSpace(responseData) ? JArray.Parse(responseData) : new JArray();
                // DownloadMessagesAsync reads the array back under this key; action reports get
                // the same wrapper.
                value.Add("messages", apiMessages);
                return value;
            }
            catch (Exception ex)
            {
                Logger.GameBox("Request failed with exception: {0}", ex.Message);
                throw ex;
            }
        }
        
        /// <summary>
        /// Sends a social "SendLife" direct message to recipientRaveId through the simple DM
        /// endpoint, with that id in senderId and a fixed sender name. A failed request rethrows
        /// its exception; otherwise the raw response bytes are returned.
        /// </summary>
        public async Task<byte[]> SendLifeAsync(string recipientRaveId)
        {
            var action = new JObject
            {
                ["type"] = "SendLife",
                ["senderId"] = recipientRaveId,
                ["senderName"] = "Test user"
            };
            var action1 = new JObject
            {
                ["type"] = "social",
                ["payload"] = action
            };
        
            var sendResult = await SendGameBoxDmRequest(recipientRaveId, "A simple message from a friend.", "Some rewards for you to use.", action1);
            if (sendResult.Exception != null)
            {
                throw sendResult.Exception;
            }

            return await Task.FromResult(sendResult.Response.Data);
        }
        
        /// <summary>
        /// Posts an ask-for-life social action with the recipient as the only extra query
        /// parameter. The result is the usual messages wrapper, and failures are logged and
        /// rethrown.
        /// </summary>
        public async Task<JObject> AskForLifeAsync(string recipientRaveId)
        {
            var parameters = new Dictionary<string, string>
            {
                ["recipient"] = recipientRaveId
            };
            
            Logger.GameBox("AskForLifeAsync processing!");
            string URIPath = "gamebox/v1/social_actions/ask_for_life";
            try
            {
                var apiResult = await ExecuteAsync(URIPath, "POST", parameters);
                Logger.GameBox("AskForLifeAsync processed!");
                return apiResult;
            }
            catch (Exception ex)
            {
                Logger.GameBox("[Error] Failed to process action {1}: {0}", ex.Message, "AskForLifeAsync");
                throw ex;
            }
            
            
        }

        /// <summary>
        /// Starts a background refresh of both inboxes unless GameBox is disabled, a download is
        /// running, or the last one started within GameBoxTimeBetweenDownloadMessagesRequests
        /// seconds. With a limit of 60, a call 45 seconds after the previous start returns without
        /// a request, while a call 61 seconds after proceeds. The method returns at once and does
        /// not expose the task.
        /// </summary>
        public void DownloadAllMessages()
        {
            if(The.Config.GameBoxEnabled == 0)
                return;
                
            if(currentDownloadTask != null)
                return;

            // Do not download messages to very often
            if ((TimeServer.GetTime(false) - lastTimeMessagesChecked).TotalSeconds <=
                The.Config.GameBoxTimeBetweenDownloadMessagesRequests)
                return;
                
            Logger.GameBox("Start downloading messages");
            // Recorded before the request starts, so a failed download also starts a new throttle
            // window.
            lastTimeMessagesChecked = TimeServer.GetTime(false);
                
            currentDownloadTask = DownloadAllMessagesAsync(); 
            // The continuation runs on completion in any state, so the in-progress guard is
            // cleared after failures too.
            currentDownloadTask.ContinueWith(t =>
            {
                currentDownloadTask = null;
                Logger.GameBox("Finish downloading messages");
            });
        }
        
        /// <summary>
        /// Regular inbox first, then direct. Both go through ParseMessages, so an id present in
        /// both ends up as the direct version.
        /// </summary>
        private async Task DownloadAllMessagesAsync()
        {
            await DownloadMessagesAsync().ConfigureAwait(false);   // regular
            await DownloadMessagesAsync(true).ConfigureAwait(false); // direct    
        }

        /// <summary>
        /// Errors are logged and swallowed here, so a failed regular download does not stop the
        /// direct one.
        /// </summary>
        private async Task DownloadMessagesAsync(bool direct = false)
        {
            Logger.GameBox("Async call to DownloadMessagesAsync");

            string URIPath = "gamebox/v1/" + (direct ? "direct_messages" : "messages");
            try
            {
                var apiResult = await ExecuteAsync(URIPath, "GET").ConfigureAwait(false);
                if (apiResult == null) return;
                ParseMessages(apiResult["messages"] as JArray);
            }
            catch (Exception ex)
            {
                Logger.GameBox("[Error] Failed to download messages: {0}", ex.Message);
            }
        }

        

        /// <summary>
        /// Posts a message action id to the messageactions endpoint. For ids beginning with
        /// "TestMessage" while cheats are enabled, no request is made: a confirmation dialog on the
        /// main thread decides the outcome, with OK completing with an empty object and X faulting
        /// with a simulated error, so callers' success and failure paths run without a server. A
        /// supplied queryData gains the identification keys through GetGameBoxQuery.
        /// </summary>
        private async Task<JObject> ReportActionAsync(string actionId, Dictionary<string, string> queryData = null)
        {
            if (Toolbox.CheatsEnabled() && actionId.StartsWith("TestMessage"))
            {
                var taskCompletionSource = new TaskCompletionSource<JObject>();
                
                Lime.Application.InvokeOnMainThread(() =>
                {
                    new Confirmation(
                            "Press OK to simulate success, X to simulate fail\n(this message shown only for messages added with cheats)",
                            () => taskCompletionSource.SetResult(new JObject()),
                            true,
                            () => taskCompletionSource.SetException(new Exception("Simulated error")));
                });
                // The caller stays suspended until the dialog is answered.
                return await taskCompletionSource.Task;
            }
            
            Logger.GameBox(actionId + " processing!");
            string URIPath = "gamebox/v1/messageactions/" + actionId;
            try
            {
                var apiResult = await ExecuteAsync(URIPath, "POST", queryData);
                Logger.GameBox(actionId + " processed!");
                return apiResult;
            }
            catch (Exception ex)
            {
                Logger.GameBox("[Error] Failed to process action {1}: {0}", ex.Message, actionId);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the query from the caller's pairs plus gametoken, user (the Rave id with a
        /// ":raveid" suffix) and timezone, joined as key=value pairs separated by '&amp;'. It
        /// returns an empty string as soon as the stored token, the current or last Rave id, or the
        /// local time-zone text is null or empty. Each loop body either returns or leaves a
        /// non-empty value, so each loop runs once.
        /// </summary>
        private string GetGameBoxQuery(Dictionary<string, string> queryDataMap = null)
        {
            string raveId = "";
            string gameToken = "";
            string timeZoneString = "";

            if (queryDataMap == null)
                queryDataMap = new Dictionary<string, string>();

            while (string.IsNullOrEmpty(gameToken))
            {
                var gameTokenObject = bfgSettings.Get("game_service_token");
                if (gameTokenObject == null)
                    return "";
                gameToken = gameTokenObject.ToString();
                if (string.IsNullOrEmpty(gameToken))
                    return "";
            }
            while (string.IsNullOrEmpty(raveId))
            {
                // Uses LastRaveId when CurrentRaveId is null.
                raveId = bfgRave.CurrentRaveId ?? bfgRave.LastRaveId;
                if (string.IsNullOrEmpty(raveId))
                    return "";
            }

            timeZoneString = NSTimeZone.LocalTimeZone.ToString();
            if (string.IsNullOrEmpty(timeZoneString))
                return "";

            // These Adds write into the caller's dictionary and throw ArgumentException if it
            // already holds the key.
            queryDataMap.Add("gametoken", gameToken);
            queryDataMap.Add("user",raveId + ":raveid");
            queryDataMap.Add("timezone", timeZoneString);

            return string.Join("&", queryDataMap.Select(pair => pair.Key + "=" + pair.Value));
        }
        
        /// <summary>
        /// Fire-and-forget wrapper: the DM task runs on the thread pool, and its outcome reaches
        /// the caller only through the callbacks.
        /// </summary>
        private void SendGameBoxDmAsync(string to,
            string title,
            string body,
            JObject payload,
            Action onSuccess = null,
            Action onFail = null)
        {
            Task.Run(async () =>
            {
                await SendGameBoxDmAsyncTask(to, title, body, payload, onSuccess, onFail);
            });
        }

        /// <summary>
        /// Picks the callback from the request's Exception: null means success, anything else means
        /// failure.
        /// </summary>
        private async Task SendGameBoxDmAsyncTask(string to,
            string title,
            string body,
            JObject payload,
            Action onSuccess = null,
            Action onFail = null)
        {
            var result = await SendGameBoxDmRequest(to, title, body, payload);
            if (result.Exception != null)
            {
                onFail?.SafeInvoke();
            }
            else
            {
                onSuccess?.SafeInvoke();
            }
        }
        
        /// <summary>
        /// Posts a direct message as JSON to the simple DM endpoint of the remote storage server,
        /// with the caller's payload and a fixed GIFT call-to-action whose data is null. The
        /// request object from HTTP.Send is polled every 50 ms until IsDone. The request is
        /// returned whether it failed or not, and callers inspect its Exception.
        /// </summary>
        private async Task<HTTP.IRequest> SendGameBoxDmRequest(string to,
            string title,
            string body,
            JObject payload)
        {
            var url = new Uri(RemoteStorage.GetServerUrl() + "/simple_dm.php", UriKind.Absolute);
            var messageActionL1 = new JObject
            {
                { "data",    null},
                { "type", "GIFT"},
            };
            var messagePayloadJson = new JObject
            {
                { "action" , messageActionL1}
            };
            // "from" is always the current player's Rave ID, whatever "to" is.
            var jsonObject = new JObject
            {
                { "from",    Toolbox.GetRaveID()  },
                { "to",      to                   },
                { "title",   title                },
                { "body",    body                 },
                { "payload", payload              },
                { "messagePayload", messagePayloadJson}
            };

            var reqLine = $"[GameBox] request: {"POST"} {url}";
            var request = HTTP.Send(new HTTP.RequestSettings
            {
                Data = jsonObject == null ? null : System.Text.Encoding.UTF8.GetBytes(jsonObject.ToString(Formatting.None)),
                Headers = new Dictionary<string, string> { { "Content-Type", "application/json" } },
                Method = "POST",
                URI = url
            });

            while (!request.IsDone)
            {
                await Task.Delay(50);
            }

            if (request.Exception != null)
            {
                Logger.GameBox("request failed with exception: {0}", request.Exception.Message);
            }
            else
            {
                // The response body is logged only when it is not empty.
                Logger.GameBox("Finished request {0} (status {1}): {2}", reqLine, request.Response.StatusCode, request.Response.Data.Length > 0 ? HTTP.DataString(request.Response) : "none");
            }

            return await Task.FromResult(request);
        }

        /// <summary>
        /// Builds a view of every stored message in the requested language and materializes the
        /// list, so later inbox changes do not affect it. No filtering on endTimestamp happens
        /// here.
        /// </summary>
        public IEnumerable<GameBoxMessage> GetGameboxMessages(string languageCode)
        {
            return messages.Values
                .Select(m => GetGameboxMessages(m, languageCode))
                .ToList();
        }

        /// <summary>
        /// Takes text from the exact languageCode entry, else the "en" entry, else leaves header
        /// and body null. For example, a "de" request on a message with "en" and "ru" entries shows
        /// the English text. The chosen entry's messagePayload sets the button type, and unknown
        /// types keep the default button. The payload comes from the OPEN action for OPEN messages
        /// and from the PROCESS_PAYLOAD action for those; the link types get no payload.
        /// </summary>
        private GameBoxMessage GetGameboxMessages(RawGameBoxMessage rawGameBoxMessage, string languageCode)
        {
            var messageId = rawGameBoxMessage.id;
            string header = null;
            string body = null;
            var callToActionButton = new CallToActionButtonInfo();
            var content = rawGameBoxMessage.messageContents.Find(c => c.languageCode == languageCode);
            if (content == null)
            {
                content = rawGameBoxMessage.messageContents.Find(c =>
                    c.languageCode == "en"); // English messages are base for all. If there is no custom language - English will be used. 
            }

            if (content != null)
            {
                header = content.header;
                body = content.body;
                if(content.messagePayload != null)
                    switch (content.messagePayload.action.type)
                {
                    case "CUSTOM":
                        callToActionButton.Type = CallToActionButtonType.Custom;
                        callToActionButton.CustomText = content.messagePayload.action.data;
                        break;
                    case "GIFT":
                        callToActionButton.Type = CallToActionButtonType.Gift;
                        break;
                    case "LOCATION":
                        callToActionButton.Type = CallToActionButtonType.Location;
                        break;
                    case "CONFIRMATION":
                        callToActionButton.Type = CallToActionButtonType.Confirmation;
                        break;
                }
            }

            MessageActionType type = GetType(messageId);
            bool haspayload = false;
            JToken customPayload = null;

            if (type == MessageActionType.OPEN)
            {
                var action = GetMessageAction(messageId, MessageActionType.OPEN);
                customPayload = action.customPayload;
                haspayload = !IsPayloadNullOrEmpty(action.customPayload);
            }
            else if (type == MessageActionType.PROCESS_PAYLOAD)
            {
                var payloadAction = GetMessageAction(messageId, MessageActionType.PROCESS_PAYLOAD);
                customPayload = payloadAction.customPayload;
                haspayload = !IsPayloadNullOrEmpty(payloadAction.customPayload);
            }
            else
            {
                haspayload = false;
            }

            bool isFleeting = IsFleeting(messageId);
            long endTimestamp = rawGameBoxMessage.endTimestamp;
            return new GameBoxMessage(messageId, header, body, callToActionButton, haspayload, type, isFleeting, endTimestamp, customPayload);
        }

        /// <summary>
        /// Null, and any token without children, count as empty: {} and [] are empty, as is a plain
        /// string or number, while {"rewards":[...]} is not.
        /// </summary>
        private static bool IsPayloadNullOrEmpty(JToken payload)
        {
            return payload == null || !payload.HasValues;
        }

        /// <summary>
        /// Reads the shared instance's dictionary and throws KeyNotFoundException for an unknown
        /// id.
        /// </summary>
        public GameBoxMessage GetMessageData(string messageID, string languageCode)
        {
            RawGameBoxMessage rawGameBoxMessage = instance.messages[messageID];
            return GetGameboxMessages(rawGameBoxMessage, languageCode);
        }

        /// <summary>
        /// Empties the inbox, test messages included. The download throttle, the in-progress guard
        /// and the test id counter are left unchanged.
        /// </summary>
        public void ClearMessages()
        {
            messages.Clear();
        }
    }
}
