/*
 * Declares a numeric stat contract with int and float overloads of each operation. Get fills its
 * ref argument, and every member returns a bool.
 */
namespace GameEngine.Engine.achievements
{
    public interface IStat
    {
        bool IsLoadedSuccessfully();

        bool Increase(int value);

        bool Get(ref int value);

        bool Set(int value);

        bool SetIfHigher(int value);

        bool Decrease(int value);

        bool Increase(float value);

        bool Get(ref float value);

        bool Set(float value);

        bool SetIfHigher(float value);

        bool Decrease(float value);
    }
}
