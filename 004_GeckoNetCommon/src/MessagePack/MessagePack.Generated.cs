/*
 * Supplies MessagePack formatters for the protocol's packet, data and enum types and fixes how
 * each one is laid out on the wire. A caller asks GeneratedMessagePackResolver for the formatter
 * of a type. The per-type FormatterCache then asks the helper once, and the helper maps the type
 * to a small index and builds the matching nested formatter, or yields null for a type it does not
 * cover. Objects travel as MessagePack arrays whose element positions stand for fields: readers
 * leave missing trailing positions at their defaults and skip extra ones, and enums travel as
 * single byte-sized integers. An IPacket is wrapped as a two-element array of a numeric key and
 * the body, and reading dispatches on that key. Nested values such as strings, nullable ints and
 * inner objects are fetched through options.Resolver, so the options in use must also resolve
 * those types.
 */
using System;
using GeckoNet.Common;
using GeckoNet.Common.Data.Ai;
using GeckoNet.Common.Data.Cursor;
using GeckoNet.Common.Data.User;
using GeckoNet.Common.Packets.Ai;
using GeckoNet.Common.Packets.Bell;
using GeckoNet.Common.Packets.Cursor;
using GeckoNet.Common.Packets.Handshake;
using GeckoNet.Common.Packets.Match;
using GeckoNet.Common.Packets.Ping;
using GeckoNet.Common.Packets.Presence;
using GeckoNet.Common.Packets.Transfer;
using GeckoNet.Common.Packets.Transfer.Handshake;
using GeckoNet.Common.Packets.Transfer.Status;
using GeckoNet.Common.Packets.Transfer.Transmission;

#pragma warning disable 168
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 612

#pragma warning disable 162
#pragma warning disable 219

namespace MessagePack
{
    using System;

    /// <summary>
    /// A resolver that hands out the generated formatters of the protocol types.
    /// </summary>
    internal class GeneratedMessagePackResolver : global::MessagePack.IFormatterResolver
    {
        /// <summary>
        /// The one shared resolver object. Because the constructor is private, this field is the
        /// only way to reach the resolver. It holds no per-instance state, since every formatter it
        /// hands out is cached in the static classes below.
        /// </summary>
        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedMessagePackResolver();

        /// <summary>
        /// Private, so no second instance can be created. An extra instance would carry nothing
        /// anyway, because GetFormatter reads only static caches.
        /// </summary>
        private GeneratedMessagePackResolver()
        {
        }

        /// <summary>
        /// Returns the formatter this resolver knows for T, or null when T is not one of the 44
        /// types in the helper's lookup table. Under the IFormatterResolver contract a null result
        /// means "not handled here". For example, GetFormatter&lt;string&gt;() and
        /// GetFormatter&lt;int?&gt;() return null, so the formatters that the nested serializers
        /// request for those types must come from elsewhere in the options' resolver.
        /// </summary>
        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>()
        {
            // After the first request for a given T, this is a plain static field read: no
            // dictionary lookup and no allocation happen again for that T.
            return FormatterCache<T>.Formatter;
        }

        /// <summary>
        /// One closed class exists for each T that is ever requested. The runtime runs its static
        /// constructor once per T, before Formatter is first read, even when several threads ask at
        /// the same moment. As a result, the helper's switch builds at most one formatter per type
        /// for the life of the process.
        /// </summary>
        private static class FormatterCache<T>
        {
            /// <summary>
            /// Assigned only inside the static constructor. It stays null for any T the helper does
            /// not recognize, and that null is what GetFormatter then returns.
            /// </summary>
            internal static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> Formatter;

            static FormatterCache()
            {
                // The helper is not generic and so returns object. The cast below is valid because
                // each case in the helper's switch constructs the formatter for exactly the type
                // whose index it matched: typeof(ClientHello) maps to index 24, and case 24 builds
                // a ClientHelloFormatter.
                var f = GeneratedMessagePackResolverGetFormatterHelper.GetFormatter(typeof(T));
                // On a miss, f is null, and the field keeps its default null instead of going
                // through the cast.
                if (f != null)
                {
                    Formatter = (global::MessagePack.Formatters.IMessagePackFormatter<T>)f;
                }
            }
        }

        /// <summary>
        /// Turns a runtime Type into a formatter in two steps: a dictionary gives a small integer,
        /// and a switch turns that integer into a new formatter. The two halves must stay in step.
        /// A type added to lookup with a number that has no case falls to default and quietly
        /// yields null, and a case whose number is absent from lookup is never reached.
        /// </summary>
        private static class GeneratedMessagePackResolverGetFormatterHelper
        {
            /// <summary>
            /// Filled once by the static constructor and only read afterwards. Its numbers are
            /// local to this helper and are never written to the wire, unlike the keys that
            /// IPacketFormatter writes.
            /// </summary>
            private static readonly global::System.Collections.Generic.Dictionary<Type, int> lookup;

            static GeneratedMessagePackResolverGetFormatterHelper()
            {
                // The capacity of 44 equals the number of entries, numbered 0 to 43, so the
                // dictionary is sized once while it is filled. Indices 0 to 6 are the enums, 7 is
                // the IPacket interface, 8 and 9 are plain data classes, and 10 to 43 are the
                // packet classes and their transfer payloads.
                lookup = new global::System.Collections.Generic.Dictionary<Type, int>(44)
                {
                    {typeof(global::GeckoNet.Common.Data.Ai.AiStatus), 0 },
                    {typeof(global::GeckoNet.Common.Data.Cursor.CursorSettings), 1 },
                    {typeof(global::GeckoNet.Common.Packets.Cursor.SharedPositionType), 2 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferDirection), 3 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferReplyType), 4 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferStatus), 5 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferType), 6 },
                    {typeof(global::GeckoNet.Common.IPacket), 7 },
                    {typeof(global::GeckoNet.Common.Data.Cursor.CursorMetadata), 8 },
                    {typeof(global::GeckoNet.Common.Data.User.UserClientInformation), 9 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ClientAiMessage), 10 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation), 11 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation), 12 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun), 13 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete), 14 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken), 15 },
                    {typeof(global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate), 16 },
                    {typeof(global::GeckoNet.Common.Packets.Bell.ClientRingBell), 17 },
                    {typeof(global::GeckoNet.Common.Packets.Bell.ServerBellRung), 18 },
                    {typeof(global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata), 19 },
                    {typeof(global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition), 20 },
                    {typeof(global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata), 21 },
                    {typeof(global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition), 22 },
                    {typeof(global::GeckoNet.Common.Packets.Handshake.ClientGoodbye), 23 },
                    {typeof(global::GeckoNet.Common.Packets.Handshake.ClientHello), 24 },
                    {typeof(global::GeckoNet.Common.Packets.Handshake.ServerHello), 25 },
                    {typeof(global::GeckoNet.Common.Packets.Handshake.ServerMessage), 26 },
                    {typeof(global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated), 27 },
                    {typeof(global::GeckoNet.Common.Packets.Match.ClientJoinMatch), 28 },
                    {typeof(global::GeckoNet.Common.Packets.Match.ClientLeaveMatch), 29 },
                    {typeof(global::GeckoNet.Common.Packets.Match.ServerJoinMatch), 30 },
                    {typeof(global::GeckoNet.Common.Packets.Match.ServerLeaveMatch), 31 },
                    {typeof(global::GeckoNet.Common.Packets.Ping.ClientPong), 32 },
                    {typeof(global::GeckoNet.Common.Packets.Ping.ServerPing), 33 },
                    {typeof(global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate), 34 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferMetadata), 35 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.TransferSlice), 36 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin), 37 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest), 38 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply), 39 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate), 40 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate), 41 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice), 42 },
                    {typeof(global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket), 43 },
                };
            }

            /// <summary>
            /// Matches the exact Type only. A subclass of a listed packet, or a nullable enum such
            /// as AiStatus?, is a different Type object, has no entry, and produces null.
            /// </summary>
            internal static object GetFormatter(Type t)
            {
                int key;
                // A type outside the table is not an error here. Returning null lets the caller
                // move on to another resolver.
                if (!lookup.TryGetValue(t, out key))
                {
                    return null;
                }

                // Each case calls new, but because of FormatterCache this runs at most once per
                // type, so every formatter built here is shared by all callers. The only formatter
                // with fields is IPacketFormatter, and its two dictionaries are filled in its
                // constructor and only read afterwards.
                switch (key)
                {
                    // Cases 0 to 6 build the enum formatters. Each writes its value as one
                    // byte-sized integer and reads it back with ReadByte.
                    case 0: return new GeneratedMessagePackResolver.GeckoNet.Common.Data.Ai.AiStatusFormatter();
                    case 1: return new GeneratedMessagePackResolver.GeckoNet.Common.Data.Cursor.CursorSettingsFormatter();
                    case 2: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Cursor.SharedPositionTypeFormatter();
                    case 3: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferDirectionFormatter();
                    case 4: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferReplyTypeFormatter();
                    case 5: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferStatusFormatter();
                    case 6: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferTypeFormatter();
                    // Case 7 is the only formatter for an interface. IPacketFormatter prefixes
                    // each concrete packet with a key so that a reader knows which class to build.
                    case 7: return new GeneratedMessagePackResolver.GeckoNet.Common.IPacketFormatter();
                    // From case 8 on, the formatters are for classes written as arrays of their
                    // fields. The number here has nothing to do with the IPacket key of the same
                    // class: ClientHello is 24 in this switch but key 1 on the wire.
                    case 8: return new GeneratedMessagePackResolver.GeckoNet.Common.Data.Cursor.CursorMetadataFormatter();
                    case 9: return new GeneratedMessagePackResolver.GeckoNet.Common.Data.User.UserClientInformationFormatter();
                    case 10: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ClientAiMessageFormatter();
                    case 11: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ClientBeginAiConversationFormatter();
                    case 12: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ClientEndAiConversationFormatter();
                    case 13: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ServerAiConversationBegunFormatter();
                    case 14: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ServerAiMessageCompleteFormatter();
                    case 15: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ServerAiMessageTokenFormatter();
                    case 16: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ai.ServerAiStatusUpdateFormatter();
                    case 17: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Bell.ClientRingBellFormatter();
                    case 18: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Bell.ServerBellRungFormatter();
                    case 19: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Cursor.ClientCursorMetadataFormatter();
                    case 20: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Cursor.ClientSharedPositionFormatter();
                    case 21: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Cursor.ServerCursorMetadataFormatter();
                    case 22: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Cursor.ServerSharedPositionFormatter();
                    case 23: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Handshake.ClientGoodbyeFormatter();
                    case 24: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Handshake.ClientHelloFormatter();
                    case 25: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Handshake.ServerHelloFormatter();
                    case 26: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Handshake.ServerMessageFormatter();
                    case 27: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Handshake.ServerSessionInvalidatedFormatter();
                    case 28: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Match.ClientJoinMatchFormatter();
                    case 29: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Match.ClientLeaveMatchFormatter();
                    case 30: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Match.ServerJoinMatchFormatter();
                    case 31: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Match.ServerLeaveMatchFormatter();
                    case 32: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ping.ClientPongFormatter();
                    case 33: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Ping.ServerPingFormatter();
                    case 34: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Presence.ServerUserStatusUpdateFormatter();
                    // TransferMetadata and TransferSlice, cases 35 and 36, have formatters but no
                    // key in IPacketFormatter, so they are not sent as IPacket values of their
                    // own. In this document they appear only nested, inside TransferBegin,
                    // TransferRequest and TransferSlicePacket.
                    case 35: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferMetadataFormatter();
                    case 36: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.TransferSliceFormatter();
                    case 37: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Handshake.TransferBeginFormatter();
                    case 38: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestFormatter();
                    case 39: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReplyFormatter();
                    case 40: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdateFormatter();
                    case 41: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdateFormatter();
                    case 42: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSliceFormatter();
                    case 43: return new GeneratedMessagePackResolver.GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacketFormatter();
                    // Reached only if lookup holds a number that has no case. The caller then gets
                    // null, exactly as for an unknown type.
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Contains only nested classes, which mirror the namespaces of the target types. Inside
        /// the resolver, the name GeckoNet now means this class rather than the namespace. That is
        /// why every reference to a protocol type in this document is written with global::;
        /// without the prefix, the name would resolve into these nested classes.
        /// </summary>
        internal class GeckoNet
        {
            internal class Common
            {
                internal class Data
                {
                    internal class Ai
                    {
                        /// <summary>
                        /// AiStatus goes on the wire as one integer. No nil handling is needed,
                        /// because an enum value cannot be null.
                        /// </summary>
                        internal sealed class AiStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Data.Ai.AiStatus>
                        {

                            /// <summary>
                            /// The value is narrowed to a byte, and the writer then chooses the
                            /// smallest MessagePack integer form. For example, 3 becomes the single
                            /// byte 0x03, while 200 needs the two bytes 0xcc 0xc8.
                            /// </summary>
                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Data.Ai.AiStatus value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            /// <summary>
                            /// ReadByte accepts any MessagePack integer encoding whose value fits
                            /// in 0 to 255 and throws for a value outside that range. The cast to
                            /// the enum does not check that the number names a defined member, so a
                            /// byte 9 comes back as (AiStatus)9 whether or not AiStatus declares
                            /// that value.
                            /// </summary>
                            public global::GeckoNet.Common.Data.Ai.AiStatus Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                return (global::GeckoNet.Common.Data.Ai.AiStatus)reader.ReadByte();
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the types in the cursor data namespace.
                    /// </summary>
                    internal class Cursor
                    {
                        /// <summary>
                        /// CursorMetadata travels as the two-element array [Scale, Settings].
                        /// Position 0 is a float and position 1 is the byte of the CursorSettings
                        /// enum.
                        /// </summary>
                        internal sealed class CursorMetadataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Data.Cursor.CursorMetadata>
                        {

                            /// <summary>
                            /// A null object becomes nil, which Deserialize below turns back into
                            /// null, so a packet whose metadata is absent round-trips unchanged.
                            /// </summary>
                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Data.Cursor.CursorMetadata value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // Taken from the options, not from this resolver. The Settings
                                // formatter is therefore whatever the options' resolver chain
                                // returns for CursorSettings.
                                IFormatterResolver formatterResolver = options.Resolver;
                                // The count written here must equal the number of values that
                                // follow. Otherwise a reader would take the next, unrelated value
                                // as a field, or stop one short. Here there are two: header byte
                                // 0x92, then the float, then the settings byte.
                                writer.WriteArrayHeader(2);
                                // A float is written as a MessagePack float32, which is always
                                // five bytes: one type byte and four data bytes.
                                writer.Write(value.Scale);
                                // GetFormatterWithVerify throws instead of returning null when no
                                // formatter exists. A resolver chain that lacks CursorSettings
                                // therefore fails here, after the header and Scale have already
                                // been written.
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorSettings>().Serialize(ref writer, value.Settings, options);
                            }

                            /// <summary>
                            /// Reads back the array written above, accepting arrays shorter or
                            /// longer than two elements.
                            /// </summary>
                            public global::GeckoNet.Common.Data.Cursor.CursorMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                // TryReadNil consumes a nil and returns true only when the next
                                // value is nil. Any other value stays in place for
                                // ReadArrayHeader.
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // DepthStep raises reader.Depth by one and throws when the depth
                                // limit in the security options is exceeded, which bounds how
                                // deeply nested the input may go. The matching decrement is near
                                // the end of this method.
                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                // The element count is taken from the data rather than assumed to
                                // be 2, and it drives the loop below.
                                var length = reader.ReadArrayHeader();
                                // The locals start at their defaults, so a missing field ends up
                                // as zero: the array [1.5] yields Scale 1.5 and Settings
                                // (CursorSettings)0.
                                var __Scale__ = default(float);
                                var __Settings__ = default(global::GeckoNet.Common.Data.Cursor.CursorSettings);

                                // Fields are matched purely by position. For the input [1.5, 2,
                                // "x"], the loop reads Scale 1.5, then Settings 2, then skips "x"
                                // because index 2 has no case.
                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            __Scale__ = reader.ReadSingle();
                                            // continue jumps to the next pass of the loop. Since
                                            // nothing follows the switch inside the loop body, it
                                            // acts the same as break.
                                            continue;
                                        case 1:
                                            __Settings__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorSettings>().Deserialize(ref reader, options);
                                            continue;
                                        default:
                                            // Skip consumes one whole value, including any nested
                                            // arrays or maps, so unknown extra fields do not throw
                                            // the reader off position.
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // The object is created only after every element has been read.
                                // Its properties are then assigned from the locals.
                                var ____result = new global::GeckoNet.Common.Data.Cursor.CursorMetadata();
                                ____result.Scale = __Scale__;
                                ____result.Settings = __Settings__;
                                // Undoes the DepthStep above so the caller continues at its own
                                // depth. It runs only when none of the reads above threw.
                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// CursorSettings is narrowed to a byte on write. On read, a number that
                        /// does not fit in a byte throws, while any byte is cast to CursorSettings
                        /// with no check that it names a defined member.
                        /// </summary>
                        internal sealed class CursorSettingsFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Data.Cursor.CursorSettings>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Data.Cursor.CursorSettings value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Data.Cursor.CursorSettings Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                return (global::GeckoNet.Common.Data.Cursor.CursorSettings)reader.ReadByte();
                            }
                        }
                    }

                    internal class User
                    {
                        /// <summary>
                        /// UserClientInformation travels as [ClientName, GeckoNetProtocolVersion]:
                        /// a string or nil, followed by an integer.
                        /// </summary>
                        internal sealed class UserClientInformationFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Data.User.UserClientInformation>
                        {

                            /// <summary>
                            /// Writes nil for a null object; otherwise it writes the two fields in
                            /// array order.
                            /// </summary>
                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Data.User.UserClientInformation value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(2);
                                // The string formatter comes from the options' resolver. A null
                                // ClientName is written as nil, not as an empty string, and reads
                                // back as null.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ClientName, options);
                                // The version uses the compact integer form: 3 takes one byte and
                                // 70000 takes five.
                                writer.Write(value.GeckoNetProtocolVersion);
                            }

                            /// <summary>
                            /// Position 0 must be the name and position 1 the version. If the two
                            /// writes above changed order, each read would meet the wrong
                            /// MessagePack type and throw.
                            /// </summary>
                            public global::GeckoNet.Common.Data.User.UserClientInformation Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                // The length may be 0, 1, 2 or more. With an array of 1, only
                                // ClientName is read and the version stays 0.
                                var length = reader.ReadArrayHeader();
                                var __ClientName__ = default(string);
                                var __GeckoNetProtocolVersion__ = default(int);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // A nil element gives a null ClientName.
                                            __ClientName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        case 1:
                                            // ReadInt32 accepts any integer encoding whose value
                                            // fits in an int. A larger value on the wire throws.
                                            __GeckoNetProtocolVersion__ = reader.ReadInt32();
                                            continue;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // Built after the loop from the locals, so a missing name stays
                                // null and a missing version stays 0.
                                var ____result = new global::GeckoNet.Common.Data.User.UserClientInformation();
                                ____result.ClientName = __ClientName__;
                                ____result.GeckoNetProtocolVersion = __GeckoNetProtocolVersion__;
                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }
                }

                internal class Packets
                {
                    internal class Ai
                    {
                        /// <summary>
                        /// ClientAiMessage travels as [ConversationId, Message]; for example, [7,
                        /// "hi"] carries the text "hi" for conversation 7.
                        /// </summary>
                        internal sealed class ClientAiMessageFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ClientAiMessage>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ClientAiMessage value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(2);
                                // The integer comes first, so position 0 must be read as an int
                                // below.
                                writer.Write(value.ConversationId);
                                // A null Message goes out as nil and comes back as null.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Message, options);
                            }

                            public global::GeckoNet.Common.Packets.Ai.ClientAiMessage Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                // A one-element array such as [7] yields ConversationId 7 and a
                                // null Message.
                                var length = reader.ReadArrayHeader();
                                var __ConversationId__ = default(int);
                                var __Message__ = default(string);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            __ConversationId__ = reader.ReadInt32();
                                            continue;
                                        case 1:
                                            __Message__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // The packet is created after the loop and filled from the locals.
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ClientAiMessage();
                                ____result.ConversationId = __ConversationId__;
                                ____result.Message = __Message__;
                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ClientBeginAiConversation has no fields on the wire. It is written as an
                        /// empty array and is recognized only by its IPacket key, 24.
                        /// </summary>
                        internal sealed class ClientBeginAiConversationFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // An empty array is the single byte 0x90, so the whole body costs
                                // one byte.
                                writer.WriteArrayHeader(0);
                            }

                            /// <summary>
                            /// After the nil check, this neither calls DepthStep nor inspects the
                            /// value: it skips whatever follows. An array with stray elements, or
                            /// even a number, still produces a new empty packet.
                            /// </summary>
                            public global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // Skip consumes the full value, leaving the reader positioned at
                                // whatever comes next.
                                reader.Skip();
                                return new global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation();
                            }
                        }

                        /// <summary>
                        /// ClientEndAiConversation travels as the single-element array
                        /// [ConversationId].
                        /// </summary>
                        internal sealed class ClientEndAiConversationFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // One element: conversation 12 is written as 0x91 0x0c.
                                writer.WriteArrayHeader(1);
                                writer.Write(value.ConversationId);
                            }

                            /// <summary>
                            /// Unlike the formatters that collect fields into locals, this one sets
                            /// each property directly on a fresh instance as it reads.
                            /// </summary>
                            public global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                // Created before the loop because the type needs only property
                                // setters, so each field can be stored as soon as it is read.
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation();

                                // An empty array skips the loop entirely, and ConversationId keeps
                                // whatever value the new instance started with.
                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.ConversationId = reader.ReadInt32();
                                            // break leaves only the switch; the for loop then
                                            // moves to the next element, just as continue would.
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerAiConversationBegun has the same body as ClientEndAiConversation,
                        /// [ConversationId]. On the wire the two differ only in their IPacket keys,
                        /// 25 and 29.
                        /// </summary>
                        internal sealed class ServerAiConversationBegunFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // One element: conversation 4 is written as 0x91 0x04.
                                writer.WriteArrayHeader(1);
                                writer.Write(value.ConversationId);
                            }

                            public global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                // On the nil path, the method returns before DepthStep, so the
                                // depth is never touched.
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // ReadInt32 accepts any integer encoding; a value
                                            // outside the int range throws OverflowException.
                                            ____result.ConversationId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerAiMessageComplete also carries only [ConversationId]. Its IPacket
                        /// key, 28, is what separates it from the other packets that consist of a
                        /// single id.
                        /// </summary>
                        internal sealed class ServerAiMessageCompleteFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // A single integer element: id 300 is written as 0x91 0xcd 0x01
                                // 0x2c.
                                writer.WriteArrayHeader(1);
                                writer.Write(value.ConversationId);
                            }

                            public global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                // The instance is created first; if the array is empty,
                                // ConversationId is never assigned.
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.ConversationId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerAiMessageToken travels as [ConversationId, Token], the same layout
                        /// as ClientAiMessage with Token in place of Message.
                        /// </summary>
                        internal sealed class ServerAiMessageTokenFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(2);
                                // Position 0 is the id, which is read back with ReadInt32.
                                writer.Write(value.ConversationId);
                                // Token may be null, in which case it is sent as nil.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Token, options);
                            }

                            public global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                // For the input [4, "ab", true], the id 4 and the token "ab" are
                                // kept and true is skipped.
                                var length = reader.ReadArrayHeader();
                                var __ConversationId__ = default(int);
                                var __Token__ = default(string);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            __ConversationId__ = reader.ReadInt32();
                                            continue;
                                        case 1:
                                            __Token__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            continue;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // Built after the loop from the locals, so a missing token stays
                                // null.
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken();
                                ____result.ConversationId = __ConversationId__;
                                ____result.Token = __Token__;
                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerAiStatusUpdate travels as [Status], where Status is the AiStatus
                        /// byte.
                        /// </summary>
                        internal sealed class ServerAiStatusUpdateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(1);
                                // Goes through the resolver. With this resolver in the chain, that
                                // is AiStatusFormatter, which writes one byte.
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Ai.AiStatus>().Serialize(ref writer, value.Status, options);
                            }

                            public global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // A byte that AiStatus does not define is still
                                            // accepted and stored as it is.
                                            ____result.Status = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Ai.AiStatus>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }

                    internal class Bell
                    {
                        /// <summary>
                        /// ClientRingBell travels as [UserId], where UserId is a nullable int.
                        /// </summary>
                        internal sealed class ClientRingBellFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Bell.ClientRingBell>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Bell.ClientRingBell value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(1);
                                // The int? formatter writes nil for null and an integer otherwise,
                                // so a null UserId remains distinct from 0 after a round trip.
                                formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.UserId, options);
                            }

                            public global::GeckoNet.Common.Packets.Bell.ClientRingBell Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Bell.ClientRingBell();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // A nil at position 0 gives null. An empty array
                                            // leaves UserId as the new instance holds it.
                                            ____result.UserId = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerBellRung travels as [SenderId, Flip, RingCount]: a nullable int, a
                        /// boolean, and an unsigned 64-bit counter.
                        /// </summary>
                        internal sealed class ServerBellRungFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Bell.ServerBellRung>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Bell.ServerBellRung value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(3);
                                // A null SenderId is written as nil.
                                formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.SenderId, options);
                                // A boolean takes one byte: 0xc3 for true, 0xc2 for false.
                                writer.Write(value.Flip);
                                // Compact unsigned form: 5 takes one byte, while 5000000000
                                // exceeds 32 bits and takes nine.
                                writer.Write(value.RingCount);
                            }

                            public global::GeckoNet.Common.Packets.Bell.ServerBellRung Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Bell.ServerBellRung();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // A nil at position 0 gives a null SenderId.
                                            ____result.SenderId = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            break;
                                        case 1:
                                            // ReadBoolean expects true or false at position 1; any
                                            // other MessagePack type throws.
                                            ____result.Flip = reader.ReadBoolean();
                                            break;
                                        case 2:
                                            // ReadUInt64 accepts the compact integer forms, so a
                                            // count written as a single byte reads back correctly
                                            // as a ulong.
                                            ____result.RingCount = reader.ReadUInt64();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the cursor packets.
                    /// </summary>
                    internal class Cursor
                    {
                        /// <summary>
                        /// ClientCursorMetadata wraps one CursorMetadata, giving [[Scale,
                        /// Settings]] on the wire. CursorMetadataFormatter writes the inner array.
                        /// </summary>
                        internal sealed class ClientCursorMetadataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(1);
                                // A null Metadata is written as nil by the inner formatter, so the
                                // body becomes [nil].
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorMetadata>().Serialize(ref writer, value.Metadata, options);
                            }

                            public global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // This step, together with the one inside CursorMetadataFormatter,
                                // places the inner read two levels below the caller's depth.
                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                // Kept in a local because the packet is built through its
                                // constructor, which needs the value.
                                var __Metadata__ = default(global::GeckoNet.Common.Data.Cursor.CursorMetadata);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // The inner formatter handles nil and its own depth
                                            // step.
                                            __Metadata__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorMetadata>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // The constructor receives null when the element was nil or the
                                // array was empty.
                                var ____result = new global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata(__Metadata__);
                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ClientSharedPosition travels as [X, Y, Type]: two 16-bit integers and a
                        /// SharedPositionType byte.
                        /// </summary>
                        internal sealed class ClientSharedPositionFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(3);
                                // Shorts use the compact integer form: 100 and -1 take one byte
                                // each, and 1000 takes three.
                                writer.Write(value.X);
                                writer.Write(value.Y);
                                // Type goes through the resolver, which with this resolver in the
                                // chain yields SharedPositionTypeFormatter.
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.SharedPositionType>().Serialize(ref writer, value.Type, options);
                            }

                            public global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // ReadInt16 accepts any integer encoding; a value
                                            // outside -32768 to 32767 throws.
                                            ____result.X = reader.ReadInt16();
                                            break;
                                        case 1:
                                            ____result.Y = reader.ReadInt16();
                                            break;
                                        case 2:
                                            // Any byte is accepted as a SharedPositionType,
                                            // whether or not it is defined.
                                            ____result.Type = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.SharedPositionType>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerCursorMetadata travels as [UserId, Metadata], with the metadata as
                        /// a nested two-element array or as nil.
                        /// </summary>
                        internal sealed class ServerCursorMetadataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(2);
                                // The user id is written in compact integer form.
                                writer.Write(value.UserId);
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorMetadata>().Serialize(ref writer, value.Metadata, options);
                            }

                            public global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        case 1:
                                            // A nil gives a null Metadata; otherwise the nested
                                            // array is read with its own depth step.
                                            ____result.Metadata = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.Cursor.CursorMetadata>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerSharedPosition travels as [UserId, X, Y, Type]. This is the client
                        /// position layout with UserId added in front, so every position field sits
                        /// one index higher: X is at index 1 here but at index 0 in
                        /// ClientSharedPosition.
                        /// </summary>
                        internal sealed class ServerSharedPositionFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                // Four elements: user 5 at (10, -3) with type 1 is written as 0x94
                                // 0x05 0x0a 0xfd 0x01.
                                writer.WriteArrayHeader(4);
                                writer.Write(value.UserId);
                                writer.Write(value.X);
                                writer.Write(value.Y);
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.SharedPositionType>().Serialize(ref writer, value.Type, options);
                            }

                            public global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        case 1:
                                            ____result.X = reader.ReadInt16();
                                            break;
                                        case 2:
                                            ____result.Y = reader.ReadInt16();
                                            break;
                                        case 3:
                                            // Index 3 holds the type byte. An array of three
                                            // elements leaves Type as the new instance holds it.
                                            ____result.Type = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.SharedPositionType>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// SharedPositionType is one byte-sized integer on the wire.
                        /// </summary>
                        internal sealed class SharedPositionTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Cursor.SharedPositionType>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Cursor.SharedPositionType value, MessagePackSerializerOptions options)
                            {
                                // Narrowed to a byte and written in the smallest integer form.
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Packets.Cursor.SharedPositionType Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                // A wire value above 255 throws. Any byte is cast with no check
                                // that it names a defined member.
                                return (global::GeckoNet.Common.Packets.Cursor.SharedPositionType)reader.ReadByte();
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the connection handshake packets.
                    /// </summary>
                    internal class Handshake
                    {
                        /// <summary>
                        /// ClientGoodbye has no fields and is written as an empty array.
                        /// </summary>
                        internal sealed class ClientGoodbyeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Handshake.ClientGoodbye>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Handshake.ClientGoodbye value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // The body is the single byte 0x90.
                                writer.WriteArrayHeader(0);
                            }

                            public global::GeckoNet.Common.Packets.Handshake.ClientGoodbye Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // The value is skipped without depth tracking or validation, and a
                                // new instance is returned whatever the value contained.
                                reader.Skip();
                                return new global::GeckoNet.Common.Packets.Handshake.ClientGoodbye();
                            }
                        }

                        /// <summary>
                        /// ClientHello travels as [ClientName, ProtocolVersion, UserId,
                        /// ServerDomain]: a string, two integers, and a string.
                        /// </summary>
                        internal sealed class ClientHelloFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Handshake.ClientHello>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Handshake.ClientHello value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                // Four elements; either string may be nil.
                                writer.WriteArrayHeader(4);
                                // A null name becomes nil.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ClientName, options);
                                // ProtocolVersion and UserId are written in compact integer form.
                                writer.Write(value.ProtocolVersion);
                                writer.Write(value.UserId);
                                // ServerDomain is the last element. An array of three ends before
                                // it, and the property is then not assigned on read.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ServerDomain, options);
                            }

                            public global::GeckoNet.Common.Packets.Handshake.ClientHello Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                // With an array of 2, ClientName and ProtocolVersion are set,
                                // while UserId and ServerDomain keep what the new instance holds.
                                var length = reader.ReadArrayHeader();
                                // Properties are assigned directly while reading, which relies on
                                // the parameterless constructor used here and on settable
                                // properties.
                                var ____result = new global::GeckoNet.Common.Packets.Handshake.ClientHello();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.ClientName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        case 1:
                                            ____result.ProtocolVersion = reader.ReadInt32();
                                            break;
                                        case 2:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        case 3:
                                            ____result.ServerDomain = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerHello travels as [ServerName, ProtocolVersion, SessionId].
                        /// </summary>
                        internal sealed class ServerHelloFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Handshake.ServerHello>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Handshake.ServerHello value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(3);
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ServerName, options);
                                writer.Write(value.ProtocolVersion);
                                // The session id is a compact integer; for example, 42 takes one
                                // byte.
                                writer.Write(value.SessionId);
                            }

                            public global::GeckoNet.Common.Packets.Handshake.ServerHello Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                // Filled in place while reading.
                                var ____result = new global::GeckoNet.Common.Packets.Handshake.ServerHello();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.ServerName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        case 1:
                                            ____result.ProtocolVersion = reader.ReadInt32();
                                            break;
                                        case 2:
                                            // Index 2 is the session id. An array of two elements
                                            // leaves it unassigned.
                                            ____result.SessionId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerMessage travels as [Message, R, G, B, Time, Massive]: a string,
                        /// three bytes, an int and a boolean.
                        /// </summary>
                        internal sealed class ServerMessageFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Handshake.ServerMessage>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Handshake.ServerMessage value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                // Six elements. For example, "hi" in red (255, 0, 0) with Time 5
                                // and Massive false is 0x96, then 0xa2 'h' 'i', then 0xcc 0xff,
                                // 0x00, 0x00, 0x05, 0xc2.
                                writer.WriteArrayHeader(6);
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Message, options);
                                // The colour channels are written as bytes in compact form, so
                                // values above 127 take two bytes.
                                writer.Write(value.R);
                                writer.Write(value.G);
                                writer.Write(value.B);
                                writer.Write(value.Time);
                                writer.Write(value.Massive);
                            }

                            public global::GeckoNet.Common.Packets.Handshake.ServerMessage Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Handshake.ServerMessage();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.Message = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        case 1:
                                            // ReadByte throws if the wire value is negative or
                                            // greater than 255.
                                            ____result.R = reader.ReadByte();
                                            break;
                                        case 2:
                                            ____result.G = reader.ReadByte();
                                            break;
                                        case 3:
                                            ____result.B = reader.ReadByte();
                                            break;
                                        case 4:
                                            // Time is read as an int; a shorter array leaves it
                                            // unassigned.
                                            ____result.Time = reader.ReadInt32();
                                            break;
                                        case 5:
                                            // Position 5 must be a boolean, or the read throws.
                                            ____result.Massive = reader.ReadBoolean();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerSessionInvalidated travels as [Reason] and is built through its
                        /// constructor.
                        /// </summary>
                        internal sealed class ServerSessionInvalidatedFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(1);
                                // A null Reason is written as nil.
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Reason, options);
                            }

                            public global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                // Kept in a local because the constructor needs it.
                                var __Reason__ = default(string);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            __Reason__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // Receives null when the array was empty or the element was nil.
                                var ____result = new global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated(__Reason__);
                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the match packets.
                    /// </summary>
                    internal class Match
                    {
                        /// <summary>
                        /// ClientJoinMatch travels as [MatchId].
                        /// </summary>
                        internal sealed class ClientJoinMatchFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Match.ClientJoinMatch>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Match.ClientJoinMatch value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                writer.WriteArrayHeader(1);
                                // The match id is written as a compact integer.
                                writer.Write(value.MatchId);
                            }

                            public global::GeckoNet.Common.Packets.Match.ClientJoinMatch Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Match.ClientJoinMatch();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            // An empty array leaves MatchId unassigned.
                                            ____result.MatchId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ClientLeaveMatch is an empty array; unlike ClientJoinMatch, it sends no
                        /// id.
                        /// </summary>
                        internal sealed class ClientLeaveMatchFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Match.ClientLeaveMatch>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Match.ClientLeaveMatch value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                writer.WriteArrayHeader(0);
                            }

                            public global::GeckoNet.Common.Packets.Match.ClientLeaveMatch Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // Skips the value and returns a new instance, without any depth
                                // tracking.
                                reader.Skip();
                                return new global::GeckoNet.Common.Packets.Match.ClientLeaveMatch();
                            }
                        }

                        /// <summary>
                        /// ServerJoinMatch travels as [UserId].
                        /// </summary>
                        internal sealed class ServerJoinMatchFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Match.ServerJoinMatch>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Match.ServerJoinMatch value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                writer.WriteArrayHeader(1);
                                writer.Write(value.UserId);
                            }

                            public global::GeckoNet.Common.Packets.Match.ServerJoinMatch Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Match.ServerJoinMatch();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// ServerLeaveMatch travels as [UserId]. Its body matches ServerJoinMatch,
                        /// and only the IPacket key, 10 rather than 9, tells them apart.
                        /// </summary>
                        internal sealed class ServerLeaveMatchFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Match.ServerLeaveMatch>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Match.ServerLeaveMatch value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                // A single compact integer element.
                                writer.WriteArrayHeader(1);
                                writer.Write(value.UserId);
                            }

                            public global::GeckoNet.Common.Packets.Match.ServerLeaveMatch Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Match.ServerLeaveMatch();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the ping packets.
                    /// </summary>
                    internal class Ping
                    {
                        /// <summary>
                        /// ClientPong is an empty array on the wire.
                        /// </summary>
                        internal sealed class ClientPongFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ping.ClientPong>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ping.ClientPong value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                writer.WriteArrayHeader(0);
                            }

                            public global::GeckoNet.Common.Packets.Ping.ClientPong Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // Any non-nil value is skipped, and a fresh instance is returned
                                // on that path.
                                reader.Skip();
                                return new global::GeckoNet.Common.Packets.Ping.ClientPong();
                            }
                        }

                        /// <summary>
                        /// ServerPing is also an empty array; on the wire it differs from
                        /// ClientPong only in its IPacket key, 2 rather than 3.
                        /// </summary>
                        internal sealed class ServerPingFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Ping.ServerPing>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Ping.ServerPing value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                writer.WriteArrayHeader(0);
                            }

                            public global::GeckoNet.Common.Packets.Ping.ServerPing Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                // Skips and returns exactly as ClientPong does.
                                reader.Skip();
                                return new global::GeckoNet.Common.Packets.Ping.ServerPing();
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the presence packets.
                    /// </summary>
                    internal class Presence
                    {
                        /// <summary>
                        /// ServerUserStatusUpdate travels as [UserId, ClientInformation]. The
                        /// second element is a nested [ClientName, GeckoNetProtocolVersion] array
                        /// or nil.
                        /// </summary>
                        internal sealed class ServerUserStatusUpdateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                writer.WriteArrayHeader(2);
                                writer.Write(value.UserId);
                                // Goes through the resolver, so UserClientInformationFormatter
                                // writes the inner array.
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.User.UserClientInformation>().Serialize(ref writer, value.ClientInformation, options);
                            }

                            public global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                var ____result = new global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.UserId = reader.ReadInt32();
                                            break;
                                        case 1:
                                            // A nil gives a null ClientInformation.
                                            ____result.ClientInformation = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Data.User.UserClientInformation>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }
                    }

                    /// <summary>
                    /// Groups the formatters for the file transfer types.
                    /// </summary>
                    internal class Transfer
                    {
                        /// <summary>
                        /// TransferDirection is one byte-sized integer on the wire.
                        /// </summary>
                        internal sealed class TransferDirectionFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferDirection>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferDirection value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferDirection Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                // Any byte is cast with no check that it names a defined member.
                                return (global::GeckoNet.Common.Packets.Transfer.TransferDirection)reader.ReadByte();
                            }
                        }

                        /// <summary>
                        /// TransferMetadata travels as [TransactionId, Type, Direction, TotalSize,
                        /// Filename, InitiatorUserId, TargetUserId]: an int, two enum bytes, an
                        /// int, a string and two nullable ints.
                        /// </summary>
                        internal sealed class TransferMetadataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferMetadata>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferMetadata value, MessagePackSerializerOptions options)
                            {
                                if (value == null)
                                {
                                    writer.WriteNil();
                                    return;
                                }

                                IFormatterResolver formatterResolver = options.Resolver;
                                // Seven elements. For example, transaction 1, type 0, direction 1,
                                // size 1024, the file "a.txt", initiator 5 and no target become
                                // 0x97 0x01 0x00 0x01 0xcd 0x04 0x00, then the string, then 0x05
                                // and 0xc0.
                                writer.WriteArrayHeader(7);
                                writer.Write(value.TransactionId);
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferType>().Serialize(ref writer, value.Type, options);
                                formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferDirection>().Serialize(ref writer, value.Direction, options);
                                // TotalSize is an int, so the sizes it can express stop at
                                // int.MaxValue.
                                writer.Write(value.TotalSize);
                                formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Filename, options);
                                // Null user ids go out as nil.
                                formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.InitiatorUserId, options);
                                formatterResolver.GetFormatterWithVerify<int?>().Serialize(ref writer, value.TargetUserId, options);
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferMetadata Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                if (reader.TryReadNil())
                                {
                                    return null;
                                }

                                options.Security.DepthStep(ref reader);
                                IFormatterResolver formatterResolver = options.Resolver;
                                var length = reader.ReadArrayHeader();
                                // Filled in place; missing trailing elements keep the instance's
                                // own values.
                                var ____result = new global::GeckoNet.Common.Packets.Transfer.TransferMetadata();

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            ____result.TransactionId = reader.ReadInt32();
                                            break;
                                        case 1:
                                            ____result.Type = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferType>().Deserialize(ref reader, options);
                                            break;
                                        case 2:
                                            ____result.Direction = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferDirection>().Deserialize(ref reader, options);
                                            break;
                                        case 3:
                                            // A size beyond the int range on the wire throws.
                                            ____result.TotalSize = reader.ReadInt32();
                                            break;
                                        case 4:
                                            ____result.Filename = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                            break;
                                        case 5:
                                            // A nil gives a null initiator id.
                                            ____result.InitiatorUserId = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            break;
                                        case 6:
                                            ____result.TargetUserId = formatterResolver.GetFormatterWithVerify<int?>().Deserialize(ref reader, options);
                                            break;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// TransferSlice travels as [Offset, Data, Sha1], with both byte arrays
                        /// written as MessagePack binary values. Unlike the other object formatters
                        /// it has no null path: Serialize reads the fields directly, and
                        /// Deserialize rejects nil.
                        /// </summary>
                        internal sealed class TransferSliceFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferSlice>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferSlice value, MessagePackSerializerOptions options)
                            {
                                writer.WriteArrayHeader(3);
                                // Offset is a compact integer.
                                writer.Write(value.Offset);
                                // Data is written as one binary value.
                                writer.Write(value.Data);
                                // The hash is the third element, also binary.
                                writer.Write(value.Sha1);
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferSlice Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                // A nil cannot be turned into a TransferSlice, so it is rejected
                                // with InvalidOperationException.
                                if (reader.TryReadNil())
                                {
                                    throw new global::System.InvalidOperationException("typecode is null, struct not supported");
                                }

                                // The depth is raised here and lowered again just before the
                                // return.
                                options.Security.DepthStep(ref reader);
                                var length = reader.ReadArrayHeader();
                                // Kept in locals because the constructor takes offset and data
                                // together.
                                var __Offset__ = default(int);
                                var __Data__ = default(byte[]);
                                var __Sha1__ = default(byte[]);

                                for (int i = 0; i < length; i++)
                                {
                                    switch (i)
                                    {
                                        case 0:
                                            __Offset__ = reader.ReadInt32();
                                            continue;
                                        case 1:
                                            // ReadBytes returns null when the element is nil;
                                            // otherwise it returns a sequence over the binary
                                            // payload.
                                            var ____Data___readTemp = reader.ReadBytes();
                                            // The sequence is turned into a byte array. A nil
                                            // element leaves Data null.
                                            __Data__ = ____Data___readTemp == null ? null : global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(ref ____Data___readTemp);
                                            continue;
                                        case 2:
                                            // The hash gets the same treatment as Data.
                                            var ____Sha1___readTemp = reader.ReadBytes();
                                            __Sha1__ = ____Sha1___readTemp == null ? null : global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(ref ____Sha1___readTemp);
                                            continue;
                                        default:
                                            reader.Skip();
                                            break;
                                    }
                                }

                                // The constructor receives only the offset and the data; the hash
                                // is applied afterwards.
                                var ____result = new global::GeckoNet.Common.Packets.Transfer.TransferSlice(__Offset__, __Data__);

                                // Sha1 is assigned only when the array had a third element. With
                                // length 2, the assignment is skipped and Sha1 stays as the
                                // constructor left it. With length 3 and a nil third element, Sha1
                                // becomes null.
                                if (length > 2)
                                {
                                    ____result.Sha1 = __Sha1__;
                                }

                                // Restores the depth raised by DepthStep.
                                reader.Depth--;
                                return ____result;
                            }
                        }

                        /// <summary>
                        /// TransferReplyType is narrowed to one byte on write and cast back from
                        /// ReadByte, with no defined-member check.
                        /// </summary>
                        internal sealed class TransferReplyTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferReplyType>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferReplyType value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferReplyType Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                return (global::GeckoNet.Common.Packets.Transfer.TransferReplyType)reader.ReadByte();
                            }
                        }

                        /// <summary>
                        /// TransferStatus is one byte on the wire, written compactly and cast back
                        /// without checking that the value is defined.
                        /// </summary>
                        internal sealed class TransferStatusFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferStatus>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferStatus value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferStatus Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                return (global::GeckoNet.Common.Packets.Transfer.TransferStatus)reader.ReadByte();
                            }
                        }

                        /// <summary>
                        /// TransferType is one byte on the wire; a wire value above 255 throws on
                        /// read.
                        /// </summary>
                        internal sealed class TransferTypeFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.TransferType>
                        {

                            public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.TransferType value, MessagePackSerializerOptions options)
                            {
                                writer.Write((Byte)((Byte)value));
                            }

                            public global::GeckoNet.Common.Packets.Transfer.TransferType Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                            {
                                return (global::GeckoNet.Common.Packets.Transfer.TransferType)reader.ReadByte();
                            }
                        }

                        /// <summary>
                        /// Groups the formatters for the transfer handshake packets.
                        /// </summary>
                        internal class Handshake
                        {
                            /// <summary>
                            /// TransferBegin travels as [Metadata], with the metadata as the
                            /// seven-element nested array.
                            /// </summary>
                            internal sealed class TransferBeginFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(1);
                                    // Goes through the resolver, which yields
                                    // TransferMetadataFormatter.
                                    formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferMetadata>().Serialize(ref writer, value.Metadata, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    var __Metadata__ = default(global::GeckoNet.Common.Packets.Transfer.TransferMetadata);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                // The nested read performs its own depth step, so
                                                // the metadata fields are read two levels below the
                                                // caller.
                                                __Metadata__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferMetadata>().Deserialize(ref reader, options);
                                                break;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // The constructor receives null when the element was missing
                                    // or nil.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin(__Metadata__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }

                            /// <summary>
                            /// TransferRequest has exactly the layout of TransferBegin. Only the
                            /// IPacket key, 11 rather than 13, tells a request from a begin.
                            /// </summary>
                            internal sealed class TransferRequestFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(1);
                                    formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferMetadata>().Serialize(ref writer, value.Metadata, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    var __Metadata__ = default(global::GeckoNet.Common.Packets.Transfer.TransferMetadata);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                __Metadata__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferMetadata>().Deserialize(ref reader, options);
                                                break;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // The constructor receives null when the element was missing
                                    // or nil.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest(__Metadata__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }

                            /// <summary>
                            /// TransferRequestReply travels as [TransactionId, Reply], where the
                            /// reply is a TransferReplyType byte.
                            /// </summary>
                            internal sealed class TransferRequestReplyFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(2);
                                    writer.Write(value.TransactionId);
                                    // The reply byte goes through the resolver's enum formatter.
                                    formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferReplyType>().Serialize(ref writer, value.Reply, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    var __TransactionId__ = default(int);
                                    var __Reply__ = default(global::GeckoNet.Common.Packets.Transfer.TransferReplyType);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                __TransactionId__ = reader.ReadInt32();
                                                continue;
                                            case 1:
                                                __Reply__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferReplyType>().Deserialize(ref reader, options);
                                                continue;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // When elements are missing, the constructor receives 0 and
                                    // (TransferReplyType)0.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply(__TransactionId__, __Reply__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }
                        }

                        /// <summary>
                        /// Groups the formatters for the transfer status packets.
                        /// </summary>
                        internal class Status
                        {
                            /// <summary>
                            /// TransferMetadataUpdate travels as [TransactionId, TotalSize,
                            /// Filename]. These are three fields of TransferMetadata, but at
                            /// different indices: TotalSize is at index 1 here and at index 3
                            /// there.
                            /// </summary>
                            internal sealed class TransferMetadataUpdateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(3);
                                    writer.Write(value.TransactionId);
                                    writer.Write(value.TotalSize);
                                    // A null filename is written as nil.
                                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Filename, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    // Filled in place while reading.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate();

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                ____result.TransactionId = reader.ReadInt32();
                                                break;
                                            case 1:
                                                ____result.TotalSize = reader.ReadInt32();
                                                break;
                                            case 2:
                                                ____result.Filename = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                                break;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    reader.Depth--;
                                    return ____result;
                                }
                            }

                            /// <summary>
                            /// TransferStatusUpdate travels as [TransactionId, NewStatus], where
                            /// the status is a TransferStatus byte.
                            /// </summary>
                            internal sealed class TransferStatusUpdateFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(2);
                                    writer.Write(value.TransactionId);
                                    formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferStatus>().Serialize(ref writer, value.NewStatus, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    var __TransactionId__ = default(int);
                                    var __NewStatus__ = default(global::GeckoNet.Common.Packets.Transfer.TransferStatus);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                __TransactionId__ = reader.ReadInt32();
                                                continue;
                                            case 1:
                                                __NewStatus__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferStatus>().Deserialize(ref reader, options);
                                                continue;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // When elements are missing, the constructor receives 0 and
                                    // (TransferStatus)0.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate(__TransactionId__, __NewStatus__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }
                        }

                        /// <summary>
                        /// Groups the formatters for the transfer data packets.
                        /// </summary>
                        internal class Transmission
                        {
                            /// <summary>
                            /// TransferRequestSlice travels as [TransactionId, Offset, Length], all
                            /// three ints.
                            /// </summary>
                            internal sealed class TransferRequestSliceFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    writer.WriteArrayHeader(3);
                                    writer.Write(value.TransactionId);
                                    writer.Write(value.Offset);
                                    // For example, transaction 2, offset 65536 and length 4096
                                    // become 0x93 0x02 0xce 0x00 0x01 0x00 0x00 0xcd 0x10 0x00.
                                    writer.Write(value.Length);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    var length = reader.ReadArrayHeader();
                                    var __TransactionId__ = default(int);
                                    var __Offset__ = default(int);
                                    var __Length__ = default(int);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                __TransactionId__ = reader.ReadInt32();
                                                continue;
                                            case 1:
                                                __Offset__ = reader.ReadInt32();
                                                continue;
                                            case 2:
                                                __Length__ = reader.ReadInt32();
                                                continue;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // Missing positions reach the constructor as 0.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice(__TransactionId__, __Offset__, __Length__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }

                            /// <summary>
                            /// TransferSlicePacket travels as [TransactionId, Slice], where the
                            /// slice is the nested [Offset, Data, Sha1] array.
                            /// </summary>
                            internal sealed class TransferSlicePacketFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket>
                            {

                                public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket value, MessagePackSerializerOptions options)
                                {
                                    if (value == null)
                                    {
                                        writer.WriteNil();
                                        return;
                                    }

                                    IFormatterResolver formatterResolver = options.Resolver;
                                    writer.WriteArrayHeader(2);
                                    writer.Write(value.TransactionId);
                                    // Goes through the resolver, which yields
                                    // TransferSliceFormatter.
                                    formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferSlice>().Serialize(ref writer, value.Slice, options);
                                }

                                public global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                                {
                                    if (reader.TryReadNil())
                                    {
                                        return null;
                                    }

                                    options.Security.DepthStep(ref reader);
                                    IFormatterResolver formatterResolver = options.Resolver;
                                    var length = reader.ReadArrayHeader();
                                    var __TransactionId__ = default(int);
                                    var __Slice__ = default(global::GeckoNet.Common.Packets.Transfer.TransferSlice);

                                    for (int i = 0; i < length; i++)
                                    {
                                        switch (i)
                                        {
                                            case 0:
                                                __TransactionId__ = reader.ReadInt32();
                                                continue;
                                            case 1:
                                                // A nil at this position throws inside
                                                // TransferSliceFormatter. An array of one element
                                                // leaves the slice at its default value.
                                                __Slice__ = formatterResolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.TransferSlice>().Deserialize(ref reader, options);
                                                continue;
                                            default:
                                                reader.Skip();
                                                break;
                                        }
                                    }

                                    // The constructor receives both values.
                                    var ____result = new global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket(__TransactionId__, __Slice__);
                                    reader.Depth--;
                                    return ____result;
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Reads and writes any of 32 packet classes as an IPacket, using the two-element
                /// array [key, body]. The key identifies the concrete class; the body is that
                /// class's own array.
                /// </summary>
                internal sealed class IPacketFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::GeckoNet.Common.IPacket>
                {
                    /// <summary>
                    /// Maps the exact runtime type handle of a packet to a pair: the key written on
                    /// the wire and the case number of the switch in Serialize. Both numbers are
                    /// equal for every entry here.
                    /// </summary>
                    private readonly global::System.Collections.Generic.Dictionary<global::System.RuntimeTypeHandle, global::System.Collections.Generic.KeyValuePair<int, int>> typeToKeyAndJumpMap;
                    /// <summary>
                    /// Maps a key read from the wire to the case number of the switch in
                    /// Deserialize. An unknown key is absent, which is how unknown packets are
                    /// detected.
                    /// </summary>
                    private readonly global::System.Collections.Generic.Dictionary<int, int> keyToJumpMap;

                    public IPacketFormatter()
                    {
                        // The capacity of 32 equals the number of packet classes. The comparer is
                        // needed because the dictionary is keyed by RuntimeTypeHandle rather than
                        // by Type.
                        this.typeToKeyAndJumpMap = new global::System.Collections.Generic.Dictionary<global::System.RuntimeTypeHandle, global::System.Collections.Generic.KeyValuePair<int, int>>(32, global::MessagePack.Internal.RuntimeTypeHandleEqualityComparer.Default)
                        {
                            { typeof(global::GeckoNet.Common.Packets.Handshake.ServerHello).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(0, 0) },
                            { typeof(global::GeckoNet.Common.Packets.Handshake.ClientHello).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(1, 1) },
                            { typeof(global::GeckoNet.Common.Packets.Ping.ServerPing).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(2, 2) },
                            { typeof(global::GeckoNet.Common.Packets.Ping.ClientPong).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(3, 3) },
                            { typeof(global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(4, 4) },
                            { typeof(global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(5, 5) },
                            { typeof(global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(6, 6) },
                            { typeof(global::GeckoNet.Common.Packets.Match.ClientJoinMatch).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(7, 7) },
                            { typeof(global::GeckoNet.Common.Packets.Match.ClientLeaveMatch).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(8, 8) },
                            { typeof(global::GeckoNet.Common.Packets.Match.ServerJoinMatch).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(9, 9) },
                            { typeof(global::GeckoNet.Common.Packets.Match.ServerLeaveMatch).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(10, 10) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(11, 11) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(12, 12) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(13, 13) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(14, 14) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(15, 15) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(16, 16) },
                            { typeof(global::GeckoNet.Common.Packets.Handshake.ClientGoodbye).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(17, 17) },
                            { typeof(global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(18, 18) },
                            { typeof(global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(19, 19) },
                            { typeof(global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(20, 20) },
                            { typeof(global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(21, 21) },
                            { typeof(global::GeckoNet.Common.Packets.Handshake.ServerMessage).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(22, 22) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(23, 23) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(24, 24) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(25, 25) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ClientAiMessage).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(26, 26) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(27, 27) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(28, 28) },
                            { typeof(global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(29, 29) },
                            { typeof(global::GeckoNet.Common.Packets.Bell.ClientRingBell).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(30, 30) },
                            { typeof(global::GeckoNet.Common.Packets.Bell.ServerBellRung).TypeHandle, new global::System.Collections.Generic.KeyValuePair<int, int>(31, 31) },
                        };
                        // The identity mapping 0 to 31. Keys and case numbers coincide, but they
                        // are kept separate, so a key can change without changing the switch.
                        this.keyToJumpMap = new global::System.Collections.Generic.Dictionary<int, int>(32)
                        {
                            { 0, 0 },
                            { 1, 1 },
                            { 2, 2 },
                            { 3, 3 },
                            { 4, 4 },
                            { 5, 5 },
                            { 6, 6 },
                            { 7, 7 },
                            { 8, 8 },
                            { 9, 9 },
                            { 10, 10 },
                            { 11, 11 },
                            { 12, 12 },
                            { 13, 13 },
                            { 14, 14 },
                            { 15, 15 },
                            { 16, 16 },
                            { 17, 17 },
                            { 18, 18 },
                            { 19, 19 },
                            { 20, 20 },
                            { 21, 21 },
                            { 22, 22 },
                            { 23, 23 },
                            { 24, 24 },
                            { 25, 25 },
                            { 26, 26 },
                            { 27, 27 },
                            { 28, 28 },
                            { 29, 29 },
                            { 30, 30 },
                            { 31, 31 },
                        };
                    }

                    /// <summary>
                    /// Writes nil for null; otherwise it writes the array header, the key, and then
                    /// the body through the concrete formatter.
                    /// </summary>
                    public void Serialize(ref MessagePackWriter writer, global::GeckoNet.Common.IPacket value, MessagePackSerializerOptions options)
                    {
                        // The lookup uses the exact runtime type, so a null value, or an IPacket
                        // whose class has no entry, skips this block and is written as a bare nil.
                        if (value != null && this.typeToKeyAndJumpMap.TryGetValue(value.GetType().TypeHandle, out var keyValuePair))
                        {
                            // Two elements: the key, then the packet's own array.
                            writer.WriteArrayHeader(2);
                            // WriteInt32 always takes five bytes, 0xd2 plus four bytes, regardless
                            // of the value. The reader uses ReadInt32, which accepts any integer
                            // form.
                            writer.WriteInt32(keyValuePair.Key);
                            // The case number picks the concrete formatter; each case casts value
                            // to the type it matched, so the cast cannot fail.
                            switch (keyValuePair.Value)
                            {
                                // Example: a ServerHello gets key 0, so its output is 0x92 0xd2
                                // 0x00 0x00 0x00 0x00 followed by the three-element ServerHello
                                // array.
                                case 0: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerHello>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Handshake.ServerHello)value, options); return;
                                case 1: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ClientHello>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Handshake.ClientHello)value, options); return;
                                case 2: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ping.ServerPing>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ping.ServerPing)value, options); return;
                                case 3: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ping.ClientPong>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ping.ClientPong)value, options); return;
                                case 4: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated)value, options); return;
                                case 5: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition)value, options); return;
                                case 6: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition)value, options); return;
                                case 7: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ClientJoinMatch>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Match.ClientJoinMatch)value, options); return;
                                case 8: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ClientLeaveMatch>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Match.ClientLeaveMatch)value, options); return;
                                case 9: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ServerJoinMatch>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Match.ServerJoinMatch)value, options); return;
                                case 10: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ServerLeaveMatch>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Match.ServerLeaveMatch)value, options); return;
                                case 11: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest)value, options); return;
                                case 12: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply)value, options); return;
                                case 13: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin)value, options); return;
                                case 14: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket)value, options); return;
                                case 15: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice)value, options); return;
                                case 16: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate)value, options); return;
                                case 17: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ClientGoodbye>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Handshake.ClientGoodbye)value, options); return;
                                case 18: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate)value, options); return;
                                case 19: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata)value, options); return;
                                case 20: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata)value, options); return;
                                case 21: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate)value, options); return;
                                case 22: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerMessage>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Handshake.ServerMessage)value, options); return;
                                case 23: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate)value, options); return;
                                case 24: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation)value, options); return;
                                case 25: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun)value, options); return;
                                case 26: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientAiMessage>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ClientAiMessage)value, options); return;
                                case 27: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken)value, options); return;
                                case 28: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete)value, options); return;
                                case 29: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation)value, options); return;
                                case 30: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Bell.ClientRingBell>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Bell.ClientRingBell)value, options); return;
                                case 31: options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Bell.ServerBellRung>().Serialize(ref writer, (global::GeckoNet.Common.Packets.Bell.ServerBellRung)value, options); return;
                                // Not reached for any entry in the map, since every case number
                                // from 0 to 31 has a case.
                                default: return;
                            }
                        }

                        // Reached for null or for a type without a key, so both read back as null.
                        writer.WriteNil();
                    }

                    /// <summary>
                    /// Reads [key, body] and returns the packet for that key. An unknown key
                    /// returns null, and the body is skipped.
                    /// </summary>
                    public global::GeckoNet.Common.IPacket Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
                    {
                        // A bare nil stands for a null packet.
                        if (reader.TryReadNil())
                        {
                            return null;
                        }

                        // Anything other than a two-element array is rejected: [1] or [1, body,
                        // extra] throws InvalidOperationException before any packet is read.
                        if (reader.ReadArrayHeader() != 2)
                        {
                            throw new global::System.InvalidOperationException("Invalid Union data was detected. Type:global::GeckoNet.Common.IPacket");
                        }

                        // Taken only after the shape check, so a rejected input never changes the
                        // depth.
                        options.Security.DepthStep(ref reader);
                        // Reads the key in whichever integer form it was written.
                        var key = reader.ReadInt32();
                        // An unknown key, such as 99, becomes case -1, which lands in the default
                        // branch.
                        if (!this.keyToJumpMap.TryGetValue(key, out key)) key = -1;
                        // Remains null unless one of the cases below assigns it.
                        global::GeckoNet.Common.IPacket result = null;
                        switch (key)
                        {
                            // Example: key 0 selects ServerHelloFormatter, which reads the body
                            // array and returns the ServerHello that result then holds.
                            case 0: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerHello>().Deserialize(ref reader, options); break;
                            case 1: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ClientHello>().Deserialize(ref reader, options); break;
                            case 2: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ping.ServerPing>().Deserialize(ref reader, options); break;
                            case 3: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ping.ClientPong>().Deserialize(ref reader, options); break;
                            case 4: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerSessionInvalidated>().Deserialize(ref reader, options); break;
                            case 5: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ClientSharedPosition>().Deserialize(ref reader, options); break;
                            case 6: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ServerSharedPosition>().Deserialize(ref reader, options); break;
                            case 7: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ClientJoinMatch>().Deserialize(ref reader, options); break;
                            case 8: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ClientLeaveMatch>().Deserialize(ref reader, options); break;
                            case 9: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ServerJoinMatch>().Deserialize(ref reader, options); break;
                            case 10: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Match.ServerLeaveMatch>().Deserialize(ref reader, options); break;
                            case 11: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequest>().Deserialize(ref reader, options); break;
                            case 12: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferRequestReply>().Deserialize(ref reader, options); break;
                            case 13: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Handshake.TransferBegin>().Deserialize(ref reader, options); break;
                            case 14: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferSlicePacket>().Deserialize(ref reader, options); break;
                            case 15: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Transmission.TransferRequestSlice>().Deserialize(ref reader, options); break;
                            case 16: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Status.TransferStatusUpdate>().Deserialize(ref reader, options); break;
                            case 17: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ClientGoodbye>().Deserialize(ref reader, options); break;
                            case 18: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Transfer.Status.TransferMetadataUpdate>().Deserialize(ref reader, options); break;
                            case 19: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ClientCursorMetadata>().Deserialize(ref reader, options); break;
                            case 20: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Cursor.ServerCursorMetadata>().Deserialize(ref reader, options); break;
                            case 21: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Presence.ServerUserStatusUpdate>().Deserialize(ref reader, options); break;
                            case 22: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Handshake.ServerMessage>().Deserialize(ref reader, options); break;
                            case 23: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiStatusUpdate>().Deserialize(ref reader, options); break;
                            case 24: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientBeginAiConversation>().Deserialize(ref reader, options); break;
                            case 25: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiConversationBegun>().Deserialize(ref reader, options); break;
                            case 26: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientAiMessage>().Deserialize(ref reader, options); break;
                            case 27: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiMessageToken>().Deserialize(ref reader, options); break;
                            case 28: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ServerAiMessageComplete>().Deserialize(ref reader, options); break;
                            case 29: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Ai.ClientEndAiConversation>().Deserialize(ref reader, options); break;
                            case 30: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Bell.ClientRingBell>().Deserialize(ref reader, options); break;
                            case 31: result = options.Resolver.GetFormatterWithVerify<global::GeckoNet.Common.Packets.Bell.ServerBellRung>().Deserialize(ref reader, options); break;
                            // The body of an unknown packet is skipped in full, the reader stays
                            // aligned, and null is returned.
                            default: reader.Skip(); break;
                        }

                        // Restores the depth raised by DepthStep, on both the known-key and the
                        // unknown-key paths.
                        reader.Depth--;
                        return result;
                    }
                }
            }
        }
    }
}

#pragma warning restore 168
#pragma warning restore 414
#pragma warning restore 618
#pragma warning restore 612

#pragma warning restore 162
#pragma warning restore 219
