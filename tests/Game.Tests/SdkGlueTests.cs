/*
 * Checks that SDKSubmitRoleParam turns into a dictionary holding twelve keys, where values set on
 * it pass through unchanged.
 */
using System.Collections.Generic;
using JalreRia;
using Xunit;

namespace Game.Tests
{
    public class SdkGlueTests
    {
        // PlayerModel fills SDKSubmitRoleParam and hands its dictionary to the SDK bridge.
        [Fact]
        public void SubmitRoleParamGivesEveryKeyTheSdkReads()
        {
            SDKSubmitRoleParam param = new SDKSubmitRoleParam();
            param.roleId = "1001";
            param.roleLevel = "12";
            Dictionary<string, string> info = param.GetDictionaryInfo();
            // The count holds with only two fields set, so unset fields still get a key;
            // roleName's stays null.
            Assert.Equal(12, info.Count);
            Assert.Equal("1001", info["roleId"]);
            Assert.Equal("12", info["roleLevel"]);
            Assert.True(info.ContainsKey("vipLevel"));
            Assert.Null(info["roleName"]);
        }
    }
}
