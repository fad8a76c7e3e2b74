// Test data: writes with java.io.ObjectOutputStream the streams that the reader tests read, into
// the folder named on the command line. Runs with the stand-in's classes on the class path.
import com.branenia.cs.ma3.common.data.serviceclient.DataIdentifier;
import java.io.*;
import java.util.*;

public class JavaStreams {
	public static void main(String[] args) throws IOException {
		DataIdentifier identifier = new DataIdentifier();
		identifier.aIdentifierCategory = "a".repeat(70000);
		identifier.aIdentifierValue = "中文\u0000\uD83D\uDE00";
		identifier.aClientDescription = identifier.aIdentifierValue;
		HashMap<String, ArrayList<Long>> map = new HashMap<>();
		map.put("k", new ArrayList<>(List.of(5L)));
		write(new File(args[0], "nested.ser"), new ArrayList<>(List.of(identifier, new LinkedList<>(List.of(1L, -2L, Long.MAX_VALUE)), map)));
		write(new File(args[0], "date.ser"), new Date(0));
	}

	static void write(File file, Object value) throws IOException {
		try (ObjectOutputStream out = new ObjectOutputStream(new FileOutputStream(file))) {
			out.writeObject(value);
		}
	}
}
