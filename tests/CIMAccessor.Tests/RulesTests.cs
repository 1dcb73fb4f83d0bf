/*
 * Checks small rules of the accessor library: ErrorCode values survive ToString and Parse and
 * belong only to their own detail category, Merge lets the second dictionary's value win for a
 * shared key, EnumIdNamePair keeps only bits defined on the enum, and AgentResultPriority picks
 * the worst of several results.
 */
using System.Linq;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
using Xunit;

public class RulesTests
{
    [Fact]
    public void ErrorCodesParseBackAndBelongToTheirCategories()
    {
        var accessorCodes = new[]
        {
            ErrorCodeDetailCIMAgent.AccessorServiceReturnXMLError, ErrorCodeDetailCIMAgent.AccessorServiceMethodNotFound,
            ErrorCodeDetailCIMAgent.AccessorServiceWcfUserAuthentificationError, ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError,
            ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError,
        };
        // Each code is turned into a string and parsed back before the category checks, so the
        // checks run on the parsed value rather than on the original constant.
        foreach (var code in accessorCodes.Select(c => ErrorCode.Parse(c.ToString())))
        {
            Assert.True(code.BelongsTo(ErrorCodeDetailCIMAgent.AccesorServiceAccessDetailCategory));
            Assert.False(code.BelongsTo(ErrorCodeDetailCIMAgent.ADServerUserAuthDetailCategory));
        }
        // The five accessor codes must have distinct string forms, so no two of them become the
        // same code after parsing.
        Assert.Equal(5, accessorCodes.Select(c => c.ToString()).Distinct().Count());

        var adServer = ErrorCode.Parse(ErrorCodeDetailCIMAgent.ADServerCommunicationError.ToString());
        Assert.True(adServer.BelongsTo(ErrorCodeDetailCIMAgent.ADServerUserAuthDetailCategory));
        Assert.False(adServer.BelongsTo(ErrorCodeDetailCIMAgent.AccesorServiceAccessDetailCategory));

        // InternalError belongs to neither of the two categories checked here.
        var internalError = ErrorCode.Parse(ErrorCodeDetailCIMAgent.InternalError.ToString());
        Assert.False(internalError.BelongsTo(ErrorCodeDetailCIMAgent.ADServerUserAuthDetailCategory));
        Assert.False(internalError.BelongsTo(ErrorCodeDetailCIMAgent.AccesorServiceAccessDetailCategory));
        // BelongsTo given a plain code instead of a category is false, even though both codes are
        // in the accessor category.
        Assert.False(ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError.BelongsTo(ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError));
    }

    [Fact]
    public void MergeResolvesTheSharedKeys()
    {
        // Both sides share key b; the result keeps a=1 from the first dictionary and takes b=3
        // from the second, listed in a then b order.
        var attachments = new AttachmentsDictionary { { "a", "1" }, { "b", "2" } }.Merge(new AttachmentsDictionary { { "b", "3" } });
        var data = new DataDictionary { { "a", "1" }, { "b", "2" } }.Merge(new DataDictionary { { "b", "3" } });

        Assert.Equal(new[] { "a=1", "b=3" }, attachments.Select(p => p.Key + "=" + p.Value));
        Assert.Equal(new[] { "a=1", "b=3" }, data.Select(p => p.Key + "=" + p.Value));
    }

    [Fact]
    public void EnumIdNamePairDropsUndefinedBits()
    {
        // From 0x0103 only SystemDefine and UserDefine are expected to remain, and the last
        // assertion shows 0x0100 alone maps to no supported member, so those extra bits are
        // dropped.
        var pair = new EnumIdNamePair<AdditionalDataType>(0x0103, "Mixed");

        Assert.Equal(AdditionalDataType.SystemDefine | AdditionalDataType.UserDefine, pair.ConvertToEnum());
        Assert.Equal(new[] { "SystemDefine", "UserDefine" }, pair.GetSupportedEnums().Select(p => p.Name).OrderBy(n => n));
        Assert.Empty(new EnumIdNamePair<AdditionalDataType>(0x0100, "Undefined").GetSupportedEnums());
    }

    [Fact]
    public void WorstResultFollowsThePriority()
    {
        // With every result given at once, PermissionError is expected as the worst.
        Assert.Equal(AgentResult.PermissionError, AgentResultPriority.GetWorstResult(new[]
        {
            AgentResult.NotSupported, AgentResult.Success, AgentResult.Uncertain, AgentResult.Failed,
            AgentResult.Busy, AgentResult.LicenseError, AgentResult.PermissionError,
        }));
        // The pairs fix parts of the order: LicenseError beats Busy, Failed beats Uncertain,
        // Success beats NotSupported, and None loses to Busy.
        Assert.Equal(AgentResult.LicenseError, AgentResultPriority.GetWorstResult(AgentResult.Busy, AgentResult.LicenseError));
        Assert.Equal(AgentResult.Failed, AgentResultPriority.GetWorstResult(AgentResult.Uncertain, AgentResult.Failed));
        Assert.Equal(AgentResult.Success, AgentResultPriority.GetWorstResult(AgentResult.NotSupported, AgentResult.Success));
        Assert.Equal(AgentResult.Busy, AgentResultPriority.GetWorstResult(AgentResult.None, AgentResult.Busy));
    }
}
