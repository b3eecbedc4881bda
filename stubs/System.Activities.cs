// Stand-in for the workflow runtime System.Activities (WF4), which Mono does not have: only the
// members that the plug-in's activities and their hosts call. An activity runs at once, in the
// caller's thread, with the values its InArguments were made from.
using System;

namespace System.Activities
{
    public abstract class Activity
    {
        public string DisplayName { get; set; }
    }

    public abstract class Activity<TResult> : Activity
    {
    }

    public abstract class CodeActivity<TResult> : Activity<TResult>
    {
        protected internal abstract TResult Execute(CodeActivityContext context);
    }

    public sealed class InArgument<T>
    {
        internal readonly T Value;

        public InArgument(T value) => Value = value;

        public static implicit operator InArgument<T>(T value) => new InArgument<T>(value);
    }

    public sealed class CodeActivityContext
    {
        internal CodeActivityContext() { }

        public T GetValue<T>(InArgument<T> argument) => argument == null ? default : argument.Value;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredArgumentAttribute : Attribute
    {
    }

    public static class WorkflowInvoker
    {
        public static TResult Invoke<TResult>(Activity<TResult> workflow)
            => ((CodeActivity<TResult>)workflow).Execute(new CodeActivityContext());
    }
}
