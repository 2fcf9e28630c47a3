/// <summary>
/// Keeps an int only in XOR-encoded form: encvalue holds the value XORed with seed, and intvalue
/// decodes or encodes through that seed, so seed 5 and value 3 store 6. ByEncValue wraps an already
/// encoded number, as the stores' GetXorInt does by setting encvalue. Arithmetic operators return a
/// new XorInt with the left operand's seed and leave the original unchanged, while comparisons
/// decode first and compare with a plain int.
/// </summary>
public class XorInt
{
    public int seed;
    public int encvalue;

    public XorInt (int _seed, int val = 0)
    {
        seed = _seed;
        encvalue = val ^ seed;
    }

    public int intvalue { 
        get{ return encvalue ^ seed; } 
        set{ encvalue = value ^ seed; }
    }

    public static XorInt ByEncValue (int _seed, int _encvalue)
    {
        return new XorInt (_seed, 0) {
            encvalue = _encvalue
        };
    }

    public override string ToString ()
    {
        return intvalue.ToString ();
    }

    public static XorInt operator +(XorInt a, int b)
    {
        return new XorInt (a.seed, a.intvalue + b);
    }

    public static XorInt operator -(XorInt a, int b)
    {
        return new XorInt (a.seed, a.intvalue - b);
    }

    public static XorInt operator *(XorInt a, int b)
    {
        return new XorInt (a.seed, a.intvalue * b);
    }

    public static XorInt operator /(XorInt a, int b)
    {
        return new XorInt (a.seed, a.intvalue / b);
    }

    public static XorInt operator %(XorInt a, int b)
    {
        return new XorInt (a.seed, a.intvalue % b);
    }

    public static bool operator >(XorInt a, int b)
    {
        return a.intvalue > b;
    }

    public static bool operator <(XorInt a, int b)
    {
        return a.intvalue < b;
    }

    public static bool operator >=(XorInt a, int b)
    {
        return a.intvalue >= b;
    }

    public static bool operator <=(XorInt a, int b)
    {
        return a.intvalue <= b;
    }
}
