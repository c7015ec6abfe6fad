using DeliverynoteOnGlass.AppBehaviors;
using Serilog;
using System;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public sealed class ExecutionResult<T>
    {
        /// <summary>
        /// The private constructor forces creation through the two factories, so every instance is
        /// either a result or a captured exception.
        /// </summary>
        private ExecutionResult() { }

        /// <summary>
        /// It is sure that the expression is executed.
        /// </summary>
        public bool IsExpressionExecuted { get; private set; }

        /// <summary>
        /// Result of the expression
        /// </summary>
        public T Result { get; private set; }

        /// <summary>
        /// This property has been created to provide the exception to the caller in a safe way.
        /// </summary>
        public System.Exception ExecutionException { get; private set; }

        /// <summary>
        /// This method create a result for a exception that will occur when expression is executing
        /// </summary>
        public static ExecutionResult<T> CreateException(System.Exception exception)
        {
            // Result stays default(T) here, so callers must check IsExpressionExecuted or
            // ExecutionException before using Result.
            return new ExecutionResult<T>
            {
                IsExpressionExecuted = false,
                ExecutionException = exception
            };
        }

        /// <summary>
        /// Create a execution result with boolean and generic type
        /// </summary>
        public static ExecutionResult<T> Create(bool isExpressionExecuted, T result)
        {
            // Exception stays null on this path. The flag can still be false if the caller passes
            // false.
            return new ExecutionResult<T>
            {
                IsExpressionExecuted = isExpressionExecuted,
                Result = result
            };
        }
    }
}
