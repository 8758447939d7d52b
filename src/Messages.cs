/*
 * Peer-to-peer messages and their compact byte format: byte 0 is the PeerMessageType, followed by
 * a layout specific to that type. Serialize writes only the fields of the current type.
 * Deserialize checks the byte count for that type, fills the matching sub-message and sets isValid
 * only when the check passes. Empty input, short input or an unknown type yields a message with
 * default sub-messages and isValid false. Names and action text are UTF-8 with a one-byte length
 * at index 1.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class PeerMessage {
    /// <summary>
    /// Numbering starts at 1, so the type 0 used for empty input matches no case in Deserialize.
    /// </summary>
    public enum PeerMessageType : byte { PlayerMotion = 1, ObjectMotion = 2, Action = 3, Level = 4, RotObject = 5 }

    public byte messageType;
    public Vector3 peerPosition;
    public Vector2 peerSpeed;
    public float peerScaleX;
    public bool isPeerGrounded;
    public ActionMessage actionMessage;
    public LevelMessage levelMessage;
    public MovingObjectMessage objectMessage;
    public RotatingObjectMessage rotObjectMessage;

    public float Time;


    /// <summary>
    /// Only Deserialize sets this, and only after the length check for the received type passes.
    /// </summary>
    public bool isValid = false;

    /// <summary>
    /// Every sub-message gets an empty default, so fields of types other than the received one are
    /// still non-null.
    /// </summary>
    public PeerMessage(byte MessageType) {
        this.messageType = MessageType;
        this.peerPosition = new Vector3();
        this.peerSpeed = new Vector2();
        this.actionMessage = new ActionMessage(0, "");
        this.levelMessage = new LevelMessage(0, 0);
        this.objectMessage = new MovingObjectMessage("", Vector3.zero);
        this.rotObjectMessage = new RotatingObjectMessage("", 0);
        this.Time = 0;
    }

    public byte[] Serialize() {
        // These lengths only set the list's starting capacity; the returned array's size comes
        // from what is actually added.
        int length = 21;
        byte[] n = new byte[0];
        byte[] actionbyte = new byte[0];

        if(messageType == (byte)PeerMessageType.ObjectMotion) {
            length = 14;
            n = System.Text.Encoding.UTF8.GetBytes(objectMessage.Name);
            length += n.Length;
        }

        if(messageType == (byte)PeerMessageType.RotObject) {
            length = 14;
            n = System.Text.Encoding.UTF8.GetBytes(rotObjectMessage.Name);
            length += n.Length;
        }

        if(messageType == (byte)PeerMessageType.Action || messageType == (byte)PeerMessageType.Level) {
            length = 3;
        }


        if (messageType == (byte)PeerMessageType.Action) { 
            actionbyte = System.Text.Encoding.UTF8.GetBytes(actionMessage.message);
            length += actionbyte.Length;
        }
        

        List<byte> bytesList = new List<byte>(length);
        
        bytesList.Add(messageType);
        // PlayerMotion layout: type 1 byte, five floats of 4 bytes each, a 1-byte bool and a
        // 4-byte time, 26 bytes in total, which is the exact size Deserialize requires.
        if(messageType == (byte)PeerMessageType.PlayerMotion) {
            bytesList.AddRange(System.BitConverter.GetBytes(peerPosition.x));
            bytesList.AddRange(System.BitConverter.GetBytes(peerPosition.y));
            bytesList.AddRange(System.BitConverter.GetBytes(peerSpeed.x));
            bytesList.AddRange(System.BitConverter.GetBytes(peerSpeed.y));
            bytesList.AddRange(System.BitConverter.GetBytes(peerScaleX));
            bytesList.AddRange(System.BitConverter.GetBytes(isPeerGrounded));
            bytesList.AddRange(System.BitConverter.GetBytes(Time));
        }
        // ObjectMotion layout: type, name length, x at 2, y at 6, name from 10; z is not sent and
        // arrives as 0. Example: name "Box" gives 13 bytes, with byte 1 equal to 3.
        if(messageType == (byte)PeerMessageType.ObjectMotion) {
            bytesList.Add((byte) n.Length);
            bytesList.AddRange(System.BitConverter.GetBytes(objectMessage.Position.x));
            bytesList.AddRange(System.BitConverter.GetBytes(objectMessage.Position.y));           
            bytesList.AddRange(n);
        }


        // Action layout: type, text length, action type, then the text from index 3.
        if (messageType == (byte)PeerMessageType.Action) {
            bytesList.Add((byte) actionbyte.Length);
            bytesList.Add(actionMessage.messagetype);
            bytesList.AddRange(actionbyte);
        }


        if (messageType == (byte)PeerMessageType.Level) {
            bytesList.Add(levelMessage.messagetype);
            bytesList.Add(levelMessage.message);            
        }


        // RotObject layout: type, name length, z rotation float at 2, name from 6.
        if (messageType == (byte)PeerMessageType.RotObject) {
            bytesList.Add((byte)n.Length);
            bytesList.AddRange(System.BitConverter.GetBytes(rotObjectMessage.zRotation));
            bytesList.AddRange(n);
        }

        return bytesList.ToArray();
    }


    public static PeerMessage Deserialize(byte[] source) {
        if (source == null || source.Length == 0) {
            return new PeerMessage(0);
        }
        PeerMessage m = new PeerMessage(source[0]);
        switch (m.messageType) {
            case (byte)PeerMessageType.PlayerMotion:
                if (source.Length == 26) {
                    m.isValid = true;
                    m.peerPosition = new Vector3(System.BitConverter.ToSingle(source, 1), System.BitConverter.ToSingle(source, 5));
                    m.peerSpeed = new Vector2(System.BitConverter.ToSingle(source, 9), System.BitConverter.ToSingle(source, 13));
                    m.peerScaleX = System.BitConverter.ToSingle(source, 17);
                    m.isPeerGrounded = System.BitConverter.ToBoolean(source, 21);
                    m.Time = System.BitConverter.ToSingle(source, 22);
                }
                break;
            case (byte)PeerMessageType.ObjectMotion:
                // Requires the fixed 10-byte header plus at least as many name bytes as byte 1
                // states; extra trailing bytes are ignored.
                if(source.Length >= 10 && source.Length - 10 >= source[1]) {
                    m.isValid = true;
                    byte[] name = new byte[source[1]];
                    Array.Copy(source, 10, name, 0, source[1]);
                    m.objectMessage = new MovingObjectMessage(
                        System.Text.Encoding.UTF8.GetString(name), new Vector3(System.BitConverter.ToSingle(source, 2), System.BitConverter.ToSingle(source, 6))
                        );
                }
                break;
            case (byte)PeerMessageType.Action:
                if(source.Length >= 3 && source.Length - 3 >= source[1]) {
                    m.isValid = true;
                    byte[] message = new byte[source[1]];
                    Array.Copy(source, 3, message, 0, source[1]);
                    m.actionMessage = new ActionMessage(source[2], System.Text.Encoding.UTF8.GetString(message));
                }
                break;

            case (byte)PeerMessageType.Level:
                // A Level message must be exactly 3 bytes: type, LevelMessageType value and
                // payload byte.
                if(source.Length == 3) {
                    m.isValid = true;
                    m.levelMessage = new LevelMessage(source[1], source[2]);
                }
                break;

            case (byte)PeerMessageType.RotObject:
                if(source.Length >= 6 && source.Length - 6 >= source[1]) {
                    m.isValid = true;
                    byte[] objname = new byte[source[1]];
                    Array.Copy(source, 6, objname, 0, source[1]);
                    m.rotObjectMessage = new RotatingObjectMessage(
                        System.Text.Encoding.UTF8.GetString(objname), System.BitConverter.ToSingle(source, 2)
                        );
                }
                break;

            default: break;          
        }

        return m;
    }
}

[Serializable]
public class MovingObjectMessage {
    public string Name;
    public Vector3 Position;

    public MovingObjectMessage(string name, Vector3 position) {
        this.Name = name;
        this.Position = position;
    }
}

[Serializable]
public class RotatingObjectMessage {
    public string Name;
    public float zRotation;

    public RotatingObjectMessage(string name, float rotation) {
        this.Name = name;
        this.zRotation = rotation;
    }
}

[Serializable]
public class ActionMessage {
    /// <summary>
    /// Values run from 0 in declared order and travel as the byte messagetype, so reordering them
    /// changes what peers read.
    /// </summary>
    public enum ActionMessageType : byte { ActivateObjectsWithColor, DeactivateObjectsWithColor, GateOpened, GateClosed, CollectedDiamond }

    public byte messagetype;
    public string message = "";

    public ActionMessage(byte type, string text) {
        this.messagetype = type;
        this.message = text;
    }
}


[Serializable]
public class LevelMessage {
    /// <summary>
    /// Sent as a byte from 0 in declared order; both peers need the same order.
    /// </summary>
    public enum LevelMessageType : byte { ChangePlayer, DetermineCharacter, ReadyToStart, PlayerDead, LevelFinished, Vote, Disconnected }

    public byte messagetype;
    public byte message;

    public LevelMessage(byte type, byte value) {
        this.messagetype = type;
        this.message = value;
    }
}

public static class SystemMessageIntergerType {
    /// <summary>
    /// Equals the PlayerMotion value, 1.
    /// </summary>
    public const byte PeerMessage = (byte)global::PeerMessage.PeerMessageType.PlayerMotion;
}
