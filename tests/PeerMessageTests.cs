/*
 * Checks that peer messages survive a serialize-then-deserialize round trip for each message kind,
 * and that short, malformed or unknown buffers come back as invalid messages. Each round-trip test
 * builds a message from its type byte and payload fields, sends it through RoundTrip, and then
 * compares isValid and every field it set. The theory skips serializing and hands raw byte arrays
 * straight to Deserialize.
 */
using UnityEngine;
using Xunit;

public class PeerMessageTests
{
    /// <summary>
    /// Serializes and then deserializes at once, so each test checks only what survives the byte
    /// form and not what the constructor set.
    /// </summary>
    static PeerMessage RoundTrip(PeerMessage m) => PeerMessage.Deserialize(m.Serialize());

    [Fact]
    public void PlayerMotionKeepsPositionSpeedFacingGroundAndTime()
    {
        // The negative scale, the negative y and the fractional time are chosen so that a lost
        // sign or a lost fraction in the encoding would change a compared value.
        var m = new PeerMessage((byte)PeerMessage.PeerMessageType.PlayerMotion)
        {
            peerPosition = new Vector3(1.5f, -2f, 0), peerSpeed = new Vector2(3, 4), peerScaleX = -1, isPeerGrounded = true, Time = 7.25f
        };
        var r = RoundTrip(m);
        Assert.True(r.isValid);
        Assert.Equal(new Vector3(1.5f, -2f, 0), r.peerPosition);
        Assert.Equal(new Vector2(3, 4), r.peerSpeed);
        Assert.Equal(-1, r.peerScaleX);
        Assert.True(r.isPeerGrounded);
        Assert.Equal(7.25f, r.Time);
    }

    [Fact]
    public void ObjectMotionKeepsNameAndPosition()
    {
        var m = new PeerMessage((byte)PeerMessage.PeerMessageType.ObjectMotion) { objectMessage = new MovingObjectMessage("B12", new Vector3(4, 5, 0)) };
        var r = RoundTrip(m);
        Assert.True(r.isValid);
        Assert.Equal("B12", r.objectMessage.Name);
        Assert.Equal(new Vector3(4, 5, 0), r.objectMessage.Position);
    }

    [Fact]
    public void RotObjectKeepsItsOwnNameAndAngle()
    {
        // The name and angle differ from the object-motion case, so the check shows that the
        // rotating payload carries its own values.
        var m = new PeerMessage((byte)PeerMessage.PeerMessageType.RotObject) { rotObjectMessage = new RotatingObjectMessage("M4", 45f) };
        var r = RoundTrip(m);
        Assert.True(r.isValid);
        Assert.Equal("M4", r.rotObjectMessage.Name);
        Assert.Equal(45f, r.rotObjectMessage.zRotation);
    }

    [Fact]
    public void ActionAndLevelMessagesKeepTypeAndValue()
    {
        var a = new PeerMessage((byte)PeerMessage.PeerMessageType.Action) { actionMessage = new ActionMessage((byte)ActionMessage.ActionMessageType.GateOpened, "Gate_Red") };
        var ra = RoundTrip(a);
        Assert.True(ra.isValid);
        Assert.Equal((byte)ActionMessage.ActionMessageType.GateOpened, ra.actionMessage.messagetype);
        Assert.Equal("Gate_Red", ra.actionMessage.message);

        // The level message carries a number (1) rather than a string, so it is compared as a
        // number after the round trip.
        var l = new PeerMessage((byte)PeerMessage.PeerMessageType.Level) { levelMessage = new LevelMessage((byte)LevelMessage.LevelMessageType.Vote, 1) };
        var rl = RoundTrip(l);
        Assert.True(rl.isValid);
        Assert.Equal((byte)LevelMessage.LevelMessageType.Vote, rl.levelMessage.messagetype);
        Assert.Equal(1, rl.levelMessage.message);
    }

    /// <summary>
    /// Each array is passed whole to Deserialize, and the test asks only that isValid is false, not
    /// that any field is reset. The empty array covers a buffer with no type byte at all.
    /// </summary>
    [Theory]
    [InlineData(new byte[0])]
    [InlineData(new byte[] { 1, 0, 0, 0 })]             // player motion, too short
    [InlineData(new byte[] { 2, 5, 0, 0, 0, 0, 0, 0, 0, 0, 65 })] // name longer than the bytes left
    [InlineData(new byte[] { 3, 9, 2, 65 })]
    [InlineData(new byte[] { 4, 1 })]
    [InlineData(new byte[] { 5, 3, 0, 0, 0, 0 })]
    [InlineData(new byte[] { 9, 1, 2 })]                // unknown type
    public void MalformedOrShortBufferIsNotValid(byte[] bytes)
    {
        Assert.False(PeerMessage.Deserialize(bytes).isValid);
    }
}
