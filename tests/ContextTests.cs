/*
 * Builds one named context through the fluent ContextBuilder and reads it back through the shared
 * Context singleton, which pins down the put, overwrite and remove rules and shows that beginning
 * the context again leaves its data in place.
 */
using BrataRen.Framework.Context;
using Xunit;

public class ContextTests
{
    [Fact]
    public void BuilderPutsUpdatesAndRemovesDataInTheSharedContext()
    {
        ContextBuilder.Create()
            .BeginContext("j6ctx")
                .PutData("kept", 1)
                .PutData("kept", 2)
                .PutData("updated", "a")
                .PutData("updated", "b", true)
                .PutData("removed", true)
                .RemoveData("removed")
            .EndContext();

        Context context = Context.GetInstance();
        Assert.Equal(1, context.GetData("j6ctx", "kept"));
        Assert.Equal("b", context.GetData("j6ctx", "updated"));
        Assert.Null(context.GetData("j6ctx", "removed"));

        // A context begun again keeps what it held.
        ContextBuilder.Create().BeginContext("j6ctx").EndContext();
        Assert.Equal(1, context.GetData("j6ctx", "kept"));
    }
}
